using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The cloud data panel (opened after login): buys the cloud service in the store and has the account server
/// record it; shows whether this account has it.
/// </summary>
public class Panel_DataOpt : UISingleton<Panel_DataOpt>
{
    [SerializeField] private GameObject btnBuyCloud;
    [SerializeField] private GameObject cloudActive;    // shown once the service is bought

    // A paid cloud purchase the server has not recorded yet (ItemPurchaseDispatcher removes it once it has).
    private static string CloudKeyPath
    {
        get { return Paths.savePath + "Save/User/CloudKey.unity3d"; }
    }

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(btnBuyCloud).onClick = go => MonoSingleton<OpenIABHandler>.Instance.PurchaseProduct("pm_cloud_server");
    }

    /// <summary>
    /// A cached purchase is sent to the server again; otherwise the server is asked whether this account
    /// bought the service.
    /// </summary>
    public void OnOpen()
    {
        UpdatePurchaseUIStatus(ItemPurchaseDispatcher.purchased);
        SendPurchase(File.Exists(CloudKeyPath) ? 0 : 2);
    }

    public void UpdatePurchaseUIStatus(bool purchased)
    {
        btnBuyCloud.SetActive(!purchased);
        cloudActive.SetActive(purchased);
    }

    /// <summary>
    /// The store took the payment: cache it, then have the server record it.
    /// </summary>
    public void CloudPurchaseSuccess()
    {
        string code = initClient.GetInstance().GetZipEncryptCode();
        SaveOrLoad.Save2(CloudKeyPath, new CloudKey { deviceID = SystemInfo.deviceUniqueIdentifier }, code, code);
        SendPurchase(0);
    }

    // area 0: record the purchase, area 2: ask for it (answers: ItemPurchaseDispatcher)
    private void SendPurchase(int area)
    {
        MsgFormart msg = new MsgFormart();
        msg.SetUUID(initClient.GetInstance().GetUUID());
        msg.SetType(2);
        msg.SetArea(area);
        msg.SetMessage(new List<string> { UserDispatch.UserID, initClient.GetInstance().GetGameID() });
        GameUIControl.Instance.ShowTips(true, Localization.Get("k2169"));
        TCPHandler.GetInstance.SendMessage(msg);
    }
}
