/*
 * Login panel. Start wires the button handlers and the input focus handlers. Each field is checked
 * when it loses focus, and a login request is sent only when both checks have passed. OnOpen fills
 * the fields from an encrypted cached UserAccount, or creates that cache file the first time. The
 * signup, reset and activation buttons load their panel and delete this one once it is ready.
 * UserDispatch deletes this panel on a successful login reply.
 */
using System.Collections.Generic;
using UnityEngine;

public class Panel_Login2 : UISingleton<Panel_Login2> {


	//返回按钮
	[SerializeField]
	private GameObject btnBack;
	//用戶註冊按鈕
	[SerializeField]
	private GameObject btnSignup;
	//重置密碼
	[SerializeField]
	private GameObject btnResetPsw;
	//激活用戶按鈕
	[SerializeField]
	private GameObject btnActiveUser;
	//登錄按鈕
	[SerializeField]
	private GameObject btnLogin;
	//輸入郵箱
	[SerializeField]
	private GameObject inputEmail;
	//輸入密碼
	[SerializeField]
	private GameObject InputPsw;
	//警報-郵箱
	[SerializeField]
	private GameObject warn_email;
	//警告-密碼
	[SerializeField]
	private GameObject warm_psw;

	/// <summary>
	/// Both flags start false, so an untouched form is refused. The blur checks or the OnOpen
	/// prefill set them, and ClickBtnLogin needs both true.
	/// </summary>
	private bool check_email = false;
	private bool check_psw = false;

	// Use this for initialization
	void Start () {

		UIEventListener.Get (btnBack).onClick = ClickBtnBack;
		UIEventListener.Get (btnSignup).onClick = ClickBtnSignup;
		UIEventListener.Get (btnResetPsw).onClick = ClickBtnResetPsw;
		UIEventListener.Get (btnActiveUser).onClick = ClickBtnActiveUser;
		UIEventListener.Get (btnLogin).onClick = ClickBtnLogin;

		// The handlers below receive selected as true on focus and false on blur, and they
		// validate only on blur.
		UIEventListener.Get (inputEmail).onSelect = process_email_status1;
		UIEventListener.Get (InputPsw).onSelect = process_psw_status1;
	}

	public void OnOpen()
	{
		UserAccount userAccount;
		//先查询緩存有没有用戶賬號數據
		string path = Paths.savePath + "Save/User/UserAccount.unity3d";
		// The zip encrypt code serves as both DES key and IV, the same pair UserDispatch uses when
		// it saves. A missing file or a failed decrypt or deserialize returns false.
		if (SaveOrLoad.Load2 (path, false, out userAccount,initClient.GetInstance().GetZipEncryptCode(),initClient.GetInstance().GetZipEncryptCode())) 
		{
			//說明之前有緩存數據，就直接填入
			if (userAccount.account != string.Empty) 
			{
				inputEmail.GetComponent<UIInput> ().value = userAccount.account;
				InputPsw.GetComponent<UIInput> ().value = userAccount.psw;
				check_email = true;
				check_psw = true;
			}
		} else 
		{
			//用戶第一次打開此界面不會存在此緩存文件，需要創建
			userAccount = new UserAccount ();
			// Writes an empty account so later loads find a file. If the encrypt code is null,
			// Save2 only logs and writes nothing.
			SaveOrLoad.Save2 (path, userAccount, initClient.GetInstance().GetZipEncryptCode(), initClient.GetInstance().GetZipEncryptCode());	
		}
	}

	//點擊登錄按钮
	private void ClickBtnLogin(GameObject go)
	{
		if (check_email && check_psw) 
		{
			start_signin ();
		} else 
		{
			Debug.Log ("請正確填寫信息");
			UISingleton<UIConfirmationBox>.Instance.Show (Localization.Get("k2121"), null);
		}
	}

	/// <summary>
	/// 開始登錄
	/// </summary>
	private void start_signin()
	{
		// When OpLimit reports login as limited, the click does nothing and shows no message.
		if(OpLimit.GetInstance.IsLimit(OpLimit.OpCode.Login)){
			return;
		}
		// Type 1, area 0. The message list order is email then password.
		MsgFormart msg = new MsgFormart ();
		msg.SetUUID ( initClient.GetInstance().GetUUID());
		msg.SetType (1);
		msg.SetArea (0);
		//进行查询的数据
		List<string> messageList = new List<string> ();
		//添加获取的是输入的用戶名 和密碼
		messageList.Add (inputEmail.GetComponent<UIInput>().value);
		messageList.Add (InputPsw.GetComponent<UIInput>().value);
		msg.SetMessage (messageList);
		//发送服务器请求登陆
		GameUIControl.Instance.ShowTips (true,Localization.Get("k2169"));
		TCPHandler.GetInstance.SendMessage (msg);
	}

	/// <summary>
	/// 通過賬號和密碼發送請求綁定設備，每個賬號下只有三個設備
	/// </summary>
	public void UpdateDeviceRequest()
	{
		//获取设备的唯一标识,设备模式,操作系统		
		string deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
		string deviceModel = SystemInfo.deviceModel;
		string operatingSystem = SystemInfo.operatingSystem;
		MsgFormart msg = new MsgFormart ();

		msg.SetUUID ( initClient.GetInstance().GetUUID());
		msg.SetType (1);
		// Area 12. The list order is device identifier, model, operating system, then user ID.
		msg.SetArea (12);

		List<string> messageList = new List<string> ();
		messageList.Add (deviceUniqueIdentifier);
		messageList.Add (deviceModel);
		messageList.Add (operatingSystem);
		messageList.Add (UserDispatch.UserID);
		msg.SetMessage (messageList);
		//发送服务器请求登陆
		GameUIControl.Instance.ShowTips (true,Localization.Get("k2169"));
		TCPHandler.GetInstance.SendMessage (msg);
	}

	//處理郵箱字符檢查
	private void process_email_status1(GameObject go,bool selected)
	{
		if (selected == true) 
		{
			// Focusing only hides the warning. check_email keeps its last value until the next
			// blur.
			warn_email.SetActive (false);
		} 
		else 
		{
			UIInput component_email = inputEmail.GetComponent<UIInput>();
			string raw_email = component_email.value;
			// Utils.EmailCheck decides validity. A failure shows the warning and clears
			// check_email.
			bool email_format_result = Utils.EmailCheck(raw_email);

			if (email_format_result == false) 
			{
				Debug.Log("您输入的邮箱地址不合法");
				warn_email.SetActive (true);
				check_email = false;

			} 
			else 
			{
				check_email = true;
			}
		}
	}
	//處理密碼字符檢查
	private void process_psw_status1(GameObject go,bool selected)
	{
		if (selected == true) {
			warm_psw.SetActive (false);
		} 
		else 
		{
			UIInput component_psw = InputPsw.GetComponent<UIInput>();
			string raw_psw = component_psw.value;
			// Utils.isNumAndEnch decides validity. A failure shows the password warning and clears
			// check_psw.
			bool psw_format_result = Utils.isNumAndEnch(raw_psw);

			if(psw_format_result == true)
			{
				Debug.Log ("符合");
				check_psw = true;
			}
			else
			{
				Debug.Log("密码长度6位到16位数并且必须是数字和字母组合");
				warm_psw.SetActive (true);
				check_psw = false;
			}
		}

	}

	//点击返回按钮后关闭与当前界面
	private void ClickBtnBack(GameObject go)
	{
		GameUIControl.Instance.DeletePanel (base.gameObject);
	}

	//点击款用戶註冊按鈕
	private void ClickBtnSignup(GameObject go)
	{
		// The target panel is loaded first, and this panel is deleted in the load callback, so it
		// stays on screen until the new one exists.
		GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Panel_Signup, (GameObject gu) => {							
			GameUIControl.Instance.DeletePanel (base.gameObject);							
		});
	}

	//点击重置密碼按鈕
	private void ClickBtnResetPsw(GameObject go)
	{
		GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Panel_ResetPsw, (GameObject gu) => {							
			GameUIControl.Instance.DeletePanel (base.gameObject);							
		});
	}

	//点击激活用戶按鈕
	private void ClickBtnActiveUser(GameObject go)
	{
		GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Panel_ActiveUser, (GameObject gu) => {							
			GameUIControl.Instance.DeletePanel (base.gameObject);							
		});
	}
}
