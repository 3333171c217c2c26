/*
 * Handles server replies about item purchases. The message area picks the kind of reply: 1 is a
 * purchase add and 3 a purchase lookup, and any other area is ignored. The command code then picks
 * success or failure. Results go to the static purchased flag and to the purchase status shown by
 * Panel_DataOpt.
 */
using UnityEngine;

/// <summary>
/// 队字面量的请求进行调度分配
/// Response to item purchase(if the item need)
/// </summary>
public class ItemPurchaseDispatcher : MonoBehaviour {


	public static bool purchased {get;set;}

	// Use this for initialization
	void Start () {
		
	}

	public void dispatch_response(MsgFormart msgFormart)
	{
		switch (msgFormart.GetArea ()) 
		{
		//item purchase add response
		case 1:
			ItemPurchaseAddResponse (msgFormart);
			break;
		//item purchase select response
		case 3:
			ItemPurchaseSelectResponse (msgFormart);
			break;
		default:
			break;
		}
	}


	private void ItemPurchaseSelectResponse(MsgFormart msgFormart)
	{
		//判断是否查询到数据库已有的数据
		if (msgFormart.GetCommand () == 3) 
		{
			ItemPurchaseSelectSuccess (msgFormart);		
		}
		else
		{
			ItemPurchaseSelectFailed ();
		}
	}

	private void ItemPurchaseSelectSuccess(MsgFormart msgFormart)
	{
		var result = msgFormart.GetMessage ();
		// result[1] holds a game ID. Only a match with initClient's fixed ID sets purchased; a
		// mismatch leaves both the flag and the UI unchanged.
		string gameID = result [1];
		//判断是否充值了本游戏
		if (gameID == initClient.GetInstance().GetGameID()) 
		{
			purchased = true;
			//刷新充值UI
			UISingleton<Panel_DataOpt>.Instance.UpdatePurchaseUIStatus(purchased);
		} 
	}

	private void ItemPurchaseSelectFailed()
	{
		Debug.LogWarning ("充值記錄查詢失敗或沒查詢到任何數據");
		purchased = false;
		UISingleton<Panel_DataOpt>.Instance.UpdatePurchaseUIStatus(purchased);
	}


	private void ItemPurchaseAddResponse(MsgFormart msgFormart)
	{
		if (msgFormart.GetCommand () == 1) 
		{
			ItemPurchaseAddSuccess (msgFormart);
		} 
		else 
		{
			ItemPurchaseAddFailed ();
		}
	}

	private void ItemPurchaseAddSuccess(MsgFormart msgFormart)
	{
		//成功之後刪除緩存文件
		string path = Paths.savePath + "Save/User/CloudKey.unity3d";
		// The cached CloudKey file is removed once the add succeeds, and a missing file is
		// skipped.
		if (System.IO.File.Exists (path))
		{
			System.IO.File.Delete (path);
		}
		//刷新充值UI
		UISingleton<Panel_DataOpt>.Instance.UpdatePurchaseUIStatus(true);
		Debug.Log("購買成功！雲服務器功能已激活");
        UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k2152"),null);
	}

	private void ItemPurchaseAddFailed()
	{
		Debug.Log ("購買成功！雲服務器功能激活失敗！請重啓游戲激活,");
        // Confirming this dialog quits the application.
        UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k2153"), () =>
         {
             Application.Quit();
         });
	}

}
