using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// The connection to the game's account server (GameSettings serverHost/serverPort). On connecting it asks
/// for the session's init data and fills initClient; each answer is queued by the reading thread and handed,
/// in Update, to UserDispatch (type 1) or ItemPurchaseDispatcher (type 2).
/// </summary>
public class TCPHandler : MonoSingleton<TCPHandler>
{
	private TcpClient client;
	private StreamWriter writer;
	private UserDispatch userDispatch;
	private ItemPurchaseDispatcher itemPurchaseDispatcher;
	private readonly Queue<MsgFormart> answers = new Queue<MsgFormart> ();

	public static TCPHandler GetInstance
	{
		get { return Instance; }
	}

	void Awake()
	{
		DontDestroyOnLoad (gameObject);
		userDispatch = gameObject.AddComponent<UserDispatch> ();
		itemPurchaseDispatcher = gameObject.AddComponent<ItemPurchaseDispatcher> ();
		Connect ();
	}

	// the answers arrived since the last frame
	void Update()
	{
		lock (answers)
		{
			while (answers.Count > 0)
			{
				Dispatch (answers.Dequeue ());
			}
		}
	}

	void OnDestroy()
	{
		if (client != null)
		{
			client.Close ();
			client = null;
		}
	}

	private void Connect()
	{
		try
		{
			client = new TcpClient (GameSettings.Current.serverHost, GameSettings.Current.serverPort);
			NetworkStream stream = client.GetStream ();
			writer = new StreamWriter (stream, new UTF8Encoding (false));
			writer.NewLine = "\n";
			writer.AutoFlush = true;
			StreamReader reader = new StreamReader (stream, Encoding.UTF8);
			Thread thread = new Thread (() => Receive (reader));
			thread.IsBackground = true;
			thread.Start ();

			// ask for the session's init data
			initClient ic = initClient.GetInstance ();
			MsgFormart msg = new MsgFormart ();
			msg.SetType (0);
			msg.SetMessage (new List<string> { ic.GetGameID (), ic.GetClientPlatform ().ToString (), ic.GetClientLanguage () });
			writer.WriteLine (msg.ToLine ());
		}
		catch (Exception e)
		{
			Debug.LogWarning ("TCPHandler: cannot reach the account server: " + e.Message);
			client = null;
		}
	}

	public void SendMessage(MsgFormart msg)
	{
		if (client == null || !client.Connected)
		{
			Connect ();
		}
		try
		{
			writer.WriteLine (msg.ToLine ());
		}
		catch (Exception e)
		{
			Debug.LogWarning ("TCPHandler: send failed: " + e.Message);
			GameUIControl.Instance.ShowTips (false, null);
		}
	}

	// reading thread: every answer waits in the queue for Update
	private void Receive(StreamReader reader)
	{
		try
		{
			string line;
			while ((line = reader.ReadLine ()) != null)
			{
				MsgFormart msg = MsgFormart.FromLine (line);
				lock (answers)
				{
					answers.Enqueue (msg);
				}
			}
		}
		catch (Exception)
		{
		}
	}

	private void Dispatch(MsgFormart msg)
	{
		switch (msg.GetMsgType ())
		{
		case 0:
			List<string> init = msg.GetMessage ();
			initClient ic = initClient.GetInstance ();
			ic.SetUUID (init [0]);
			ic.SetUploadURL (init [1]);
			ic.SetDownloadURL (init [2]);
			ic.SetZipEncryptCode (init [3]);
			ic.SetServerVersion (init [4]);
			ic.SetMaintenanceStatus (init [5]);
			break;
		case 1:
			GameUIControl.Instance.ShowTips (false, null);
			userDispatch.dispatch_response (msg);
			break;
		case 2:
			GameUIControl.Instance.ShowTips (false, null);
			itemPurchaseDispatcher.dispatch_response (msg);
			break;
		}
	}
}
