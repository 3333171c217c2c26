/*
 * Creates and removes networked objects through Unity's legacy networking so that every peer holds
 * matching pairs of a synchronised object and its display object. Each inspector entry in
 * objPreArr becomes a SyncDataNode, and its index is the cType used in every call and RPC. A
 * creation request goes to the server, which allocates a view ID and tells all peers to
 * instantiate the pair. Newly connected players receive one RPC per existing object, and a
 * disconnect makes all peers remove that player's objects. Calls made before Start fills the list
 * see no types and are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ObjPreNode
{
    // 网络同步物体
    public Transform syncObject;

    // 客户端显示物体
    public Transform showObject;

    // 物体的控制方式
    public SyncCtrlType ctrlType;

    // 是否自动回收对象
    public bool autoDelete;

    // 统一管理
    public bool isItemize;
}

public class SyncDataNode
{
    /// <summary>
    /// When isItemize is set, a grouping object named after the display prefab is created under
    /// parent so all instances of this type can be parented to it; otherwise objParent stays null.
    /// </summary>
    public SyncDataNode(ObjPreNode node, Transform parent)
    {
        preNode = node;
        syncObjList = new List<SyncObject>();
        showObjList = new List<ShowObject>();

        if (node.isItemize)    // 对象需统一管理
        {
            objParent = new GameObject("All" + preNode.showObject.name).transform;
            objParent.parent = parent;
        }
        else
        {
            objParent = null;
        }
    }


    /// <summary>
    /// Kept in step with showObjList: SyncCreateObject adds one entry to each, and HandleRemoveObj
    /// removes both together.
    /// </summary>
    public List<SyncObject> syncObjList { get; private set; }

    public List<ShowObject> showObjList { get; private set; }

    public ObjPreNode preNode { get; private set; }

    public Transform objParent { get; private set; }
}

public class RecordNode
{
    // 服务器端记录对象的玩家
    public NetworkPlayer rcPlayer;

    // 客户端的显示对象
    public ShowObject showObj;
}


/// <summary>
/// 生成对象的管理类，用于创建可网络同步的对象。
/// 
/// 继承自MonoBehaviour
/// </summary> 
public class SyncManager : MonoBehaviour 
{
	// UnityEditor下预设的网络物体
	public ObjPreNode[] objPreArr;

    List<SyncDataNode> syncDataList;
    /// <summary>
    /// Root for the grouping objects; it is marked DontDestroyOnLoad, so it and its children
    /// survive scene loads.
    /// </summary>
    GameObject allSyncObj;


    public static SyncManager Instance { get; private set; }


    protected void Awake ()
    {
        Instance = this;

        syncDataList = new List<SyncDataNode>();
	}


	protected void Start ()
	{
		EventManager.AddEventListener (EventType.PlayerConnected, HandlePlayerConnected);
        EventManager.AddEventListener(EventType.PlayerDisconnected, HandlePlayerDisconnected);

        allSyncObj = new GameObject("AllSyncObject");
        DontDestroyOnLoad(allSyncObj);

        if(objPreArr == null)
        {
            return;
        }

        // 创建相应数量的链表节点
        foreach (ObjPreNode node in objPreArr)
        {
            syncDataList.Add(new SyncDataNode(node, allSyncObj.transform));
        }
	}


    void OnDestroy()
    {
        Instance = null;
    }


	public void SyncCreate(int cType, int identifer, Vector3 position)
	{
        if (cType >= 0 && cType < syncDataList.Count)
        {
            if (Network.isServer)
            {
                // On the server the request is handled directly; a client sends it to the server
                // over RPC, with its own player as owner.
                DistributeViewID(cType, identifer, position, Network.player);
            }
            else
            {
                GetComponent<NetworkView>().RPC("DistributeViewID", RPCMode.Server, cType, identifer, position, Network.player);
            }
        }
	}


    /// <summary>
    /// Removes matching objects on this peer only, with nothing sent to other peers; every object
    /// of type cType with that identifer is removed, not just the first.
    /// </summary>
    public void SyncDestroy(int cType, int identifer)
    {
        if(cType < 0 || cType >= syncDataList.Count)
        {
            return;
        }

        SyncDataNode dataNode = syncDataList[cType];

        // Iterates backwards because HandleRemoveObj removes from the list being walked.
        for (int a = dataNode.syncObjList.Count - 1; a >= 0; a--)
        {
            SyncObject so = dataNode.syncObjList[a];
            if(so.identifer == identifer)
            {
                HandleRemoveObj(dataNode, so);
            }
        }
    }


	[RPC]
	void DistributeViewID(int cType, int identifer, Vector3 position, NetworkPlayer owner)
	{
		if (cType < 0 || cType >= syncDataList.Count)
		{
			return;
		}

		// Only the server allocates the view ID, so all peers receive the same one through the
		// following RPC.
		if (Network.isServer)
		{
			NetworkViewID viewID = Network.AllocateViewID ();

            SyncDataNode dataNode = syncDataList[cType];
			// For server-controlled types the server itself is recorded as owner instead of the
			// requester, so such objects are not removed when the requester disconnects.
			if (dataNode.preNode.ctrlType == SyncCtrlType.CtrlByServer) 
			{
				GetComponent<NetworkView> ().RPC ("SyncCreateObject", RPCMode.All, cType, identifer, position, Network.player, viewID);
			}
			else
			{
				GetComponent<NetworkView> ().RPC ("SyncCreateObject", RPCMode.All, cType, identifer, position, owner, viewID);
			}
		}
	}


	[RPC]
	void SyncCreateObject(int cType, int identifer, Vector3 position, NetworkPlayer owner, NetworkViewID viewID)
	{
        if (cType < 0 || cType >= syncDataList.Count)
        {
            return;
        }

        SyncDataNode dataNode = syncDataList[cType];

        // This method sets the position and the shared view ID only on the synchronised copy; the
        // display copy is linked to it through Init.
        Transform clone = Instantiate(dataNode.preNode.syncObject);
        clone.position = position;
        SyncObject so = clone.GetComponent<SyncObject>();
        so.GetComponent<NetworkView>().viewID = viewID;
        dataNode.syncObjList.Add(so);

        clone = Instantiate(dataNode.preNode.showObject);
        ShowObject show = clone.GetComponent<ShowObject>();
        dataNode.showObjList.Add(show);

        if (dataNode.preNode.isItemize)   // 对象需统一管理
        {
            so.transform.parent = dataNode.objParent;
            show.transform.parent = dataNode.objParent;
        }

        so.Init(owner, show, dataNode.preNode.autoDelete, identifer);
        show.Init(so);

		EventManager.TriggerEvent (EventType.ObjectReady, this, show);
	}


	/// <summary>
	/// Sends the new player one SyncCreateObject per existing object, using the display object's
	/// current position and the existing view ID, so the late joiner builds the same pairs.
	/// </summary>
	void HandlePlayerConnected(object sender, InfoEventArgs info)
	{
		NetworkPlayer player = (NetworkPlayer)info.datas[0];

        for (int a = 0; a < syncDataList.Count; a++)
        {
            SyncDataNode dataNode = syncDataList[a];

            foreach (SyncObject so in dataNode.syncObjList)
            {
                Transform tr = so.showObject.transform;
                GetComponent<NetworkView>().RPC("SyncCreateObject", player, a, so.identifer,
                                                    tr.position, so.owner, so.GetComponent<NetworkView>().viewID);
            }
        }
	}


    /// <summary>
    /// Tells every peer, including this one through RPCMode.All, to drop the objects owned by the
    /// leaving player.
    /// </summary>
    void HandlePlayerDisconnected(object sender, InfoEventArgs info)
    {
        NetworkPlayer player = (NetworkPlayer)info.datas[0];
        GetComponent<NetworkView>().RPC("SyncDestroyObjectByPID", RPCMode.All, player);
    }


    [RPC]
    void SyncDestroyObjectByPID(NetworkPlayer player)
    {
        foreach(SyncDataNode dataNode in syncDataList)
        {
            for (int a = dataNode.syncObjList.Count - 1; a >= 0; a--)
            {
                SyncObject so = dataNode.syncObjList[a];
                if(so.owner == player)
                {
                    HandleRemoveObj(dataNode, so);
                }
            }
        }
    }


    /// <summary>
    /// Takes the pair out of both lists first. autoDelete objects are then destroyed together with
    /// their display object, while the rest are handed to SyncObject.HandleDestroy.
    /// </summary>
    void HandleRemoveObj(SyncDataNode dataNode, SyncObject so)
    {
        dataNode.syncObjList.Remove(so);
        dataNode.showObjList.Remove(so.showObject);
        if (so.autoDelete)
        {
            Destroy(so.showObject.gameObject);
            Destroy(so.gameObject);
        }
        else
        {
            so.HandleDestroy();
        }
    }
}
