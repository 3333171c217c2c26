/*
 * Handles server replies for account operations. The message area picks the handler: login,
 * signup, activation, password-reset code, forgotten-password update or device binding. Each
 * handler then branches on the command code. Results are shown through UIConfirmationBox. Most
 * success paths load the next panel and delete the current one inside the load callback. A
 * successful login sets the static UserID and UserName, fills GlobeKEY, and opens the data panel.
 */
using UnityEngine;

/// <summary>
/// 负责响应User相关的请求
/// Response to User requests
/// </summary>
public class UserDispatch : MonoBehaviour {

	/// <summary>
	/// Both stay null until LoginSuccess runs. Panel_Login2.UpdateDeviceRequest reads UserID.
	/// </summary>
	public static string UserID{ get; protected set; }
	public static string UserName{ get; protected set; }

	// Use this for initialization
	void Start () {
	}

	public void dispatch_response(MsgFormart msgFormart)
	{
		// Areas not listed here are ignored silently.
		switch (msgFormart.GetArea ()) 
		{
		//user login response
		case 1:
			UserLoginResponse (msgFormart);
			break;
		//user add response
		case 3:
			UserAddResponse (msgFormart);
			break;
			//用戶更改忘記密碼响应
		case 9:
			UserForgotPswUpdateResponse(msgFormart);
			break;
			//用戶更改激活響應
		case 7:
			UserActiveUpdateResponse(msgFormart);
			break;
			//用戶更改發送重設驗證碼響應
		case 11:
			UserUpdateResetPswCodeResponse(msgFormart);
			break;
			//用戶更改激活設備碼響應
		case 13:
			UserUpdateDeviceResponse(msgFormart);
			break;
		default:
			break;
		}
	}

	private void UserLoginResponse(MsgFormart msg)
	{
		// Command 10 is the only login success and 3 is the repeat-login case. Every other code
		// gets the same wrong-credentials message.
		if (msg.GetCommand () == 10) 
		{
			var result = msg.GetMessage ();

			//登陸時先判斷是否已激活
			int isActive = int.Parse (result [4]);
			if (isActive == 1) 
			{
				//已激活則登陸成功
				LoginSuccess (msg);
			} 
			else 
			{
				Debug.Log ("提示用戶激活后再登錄");
				// The activation panel opens only after the user confirms. The login panel is
				// deleted once that panel has loaded.
				UISingleton<UIConfirmationBox>.Instance.Show (Localization.Get("k2110"), () => {								
					GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Panel_ActiveUser, (GameObject gu) => {							
						Debug.Log ("ActiveUser");										
						GameUIControl.Instance.DeletePanel (UISingleton<Panel_Login2>.Instance.gameObject);					
					});								
				});
			}
			//只要是通過郵箱和密碼的驗證就進行緩存
			UserAccount userAccount = new UserAccount ();
			// Credentials are cached even for an inactive account. The email comes from index 3
			// and the password from index 2, and the key pair matches the one Panel_Login2.OnOpen
			// loads with.
			userAccount.account = result [3];
			userAccount.psw = result [2];
			//設置存儲路徑
			string path = Paths.savePath + "Save/User/UserAccount.unity3d";
			//保存
			SaveOrLoad.Save2 (path, userAccount, initClient.GetInstance().GetZipEncryptCode(), initClient.GetInstance().GetZipEncryptCode());	
		} 
		else if (msg.GetCommand () == 3) 
		{
			Debug.Log ("提示用戶不能重複登錄");
			UISingleton<UIConfirmationBox>.Instance.Show (Localization.Get("k2111"), null);
		} 
		else 
		{
			//以下情況都顯示 密碼或賬號不對
			Debug.Log ("提示用戶登錄失敗,用戶名或密碼不對!");
			UISingleton<UIConfirmationBox>.Instance.Show (Localization.Get("k2112"), null);
		}
	}

	private void LoginSuccess(MsgFormart msg)
	{
		// The response indices used are 0 for user ID, 3 for name, 6 for key and 7 for value.
		GameUIControl.Instance.DeletePanel (UISingleton<Panel_Login2>.Instance.gameObject);
		var result = msg.GetMessage ();
		UserID = result [0];
		UserName = result [3];
		//此處進行金鑰交換
		GlobeKEY.GetInstance.init();
		GlobeKEY.GetInstance.encrypt_key = result[6];
		GlobeKEY.GetInstance.encrypt_value = result[7];
		Panel_SaveOrLoad.isOpenCloud = true;	
		// OnOpen runs in the load callback, so it is called only once Panel_DataOpt exists.
		GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Panel_DataOpt, (GameObject gu) => {	
			//刷新充值界面
			UISingleton<Panel_DataOpt>.Instance.OnOpen();
		});
	}


	private void UserAddResponse(MsgFormart msg)
	{
		// Command 4 is the only signup success. Any other code shows the
		// possible-duplicate-account dialog.
		if (msg.GetCommand () == 4) 
		{
			//确定是注册成功，弹窗提示用户到邮箱中查看激活码进行账户激活
			SignupSuccess ();
		} 
		else 
		{
			//弹窗提示用户是否已经注册了
			SignFailed ();
		}
	}

	private void SignupSuccess()
	{
		Debug.Log ("注册成功，弹提示框，提示用户到邮箱中查看激活码确认激活后登录游戏");
		//先跳轉到激活界面
		UISingleton<UIConfirmationBox>.Instance.Show (Localization.Get("k2120"), () => {							
			//跳转到激活激活界面 把注册界面销毁
			GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Panel_ActiveUser, (GameObject gu) => {							
				Debug.Log ("ActiveUser");											
				GameUIControl.Instance.DeletePanel (UISingleton<Panel_Signup>.Instance.gameObject);						
			});								
		});
	}

	private void SignFailed()
	{
		Debug.LogWarning ("注冊失敗，弹提示框，提示用户是否是此賬號已經注冊");
		UISingleton<UIConfirmationBox>.Instance.Show (Localization.Get("k2113"), null);
	}

	private void UserActiveUpdateResponse(MsgFormart msg)
	{
		// Activation, reset-code, forgotten-password and device-binding replies all treat command
		// 7 as success.
		if (msg.GetCommand () == 7) 
		{
			ActiveSuccess ();
		} 
		else 
		{
			Debug.LogWarning ("激活失敗，弹提示框，提示用户重試");
			UISingleton<UIConfirmationBox>.Instance.Show (Localization.Get("k2114"), null);
		}
	}

	private void ActiveSuccess()
	{
		Debug.Log ("激活成功，弹提示框，提示用户到登錄界面登录游戏");
		UISingleton<UIConfirmationBox>.Instance.Show (Localization.Get("k2119"), () => {							
			//跳转到登錄界面 把激活界面销毁
			GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Panel_Login2, (GameObject gu) => {							
				Debug.Log ("Login2");											
				GameUIControl.Instance.DeletePanel (UISingleton<Panel_ActiveUser>.Instance.gameObject);						
			});								
		});
	}

	private void UserUpdateResetPswCodeResponse(MsgFormart msg)
	{
		//响应重置密碼发送驗證码成功
		if (msg.GetCommand () == 7) 
		{
			UserUpdateResetPswCodeSuccess (msg);
		} 
		else 
		{
			UserUpdateResetPswCodeFailed ();
		}
	}

	private void UserUpdateResetPswCodeSuccess(MsgFormart msg)
	{
		Debug.Log ("請求驗證碼成功!請到郵箱中查詢驗證碼");
		UISingleton<UIConfirmationBox>.Instance.Show (Localization.Get("k2115"), null);
	}

	private void UserUpdateResetPswCodeFailed()
	{
		Debug.LogWarning ("請求驗證碼失敗,請檢查郵箱信息或稍後重試");
		UISingleton<UIConfirmationBox>.Instance.Show (Localization.Get("k2116"), null);
	}

	private void UserForgotPswUpdateResponse(MsgFormart msg)
	{
		if (msg.GetCommand () == 7) 
		{
			UserForgotPswUpdateSuccess (msg);
		} 
		else 
		{
			UserForgotPswUpdateFailed (msg);
		}
	}

	private void UserForgotPswUpdateSuccess(MsgFormart msg)
	{
		Debug.Log ("密碼更新成功!");
		UISingleton<UIConfirmationBox>.Instance.Show (Localization.Get("k2118"), () => {							
			//跳回登錄界面
			GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Panel_Login2, (GameObject gu) => {							
				Debug.Log ("Login2");											
				GameUIControl.Instance.DeletePanel (UISingleton<Panel_ResetPsw>.Instance.gameObject);						
			});								
		});
	}

	private void UserForgotPswUpdateFailed(MsgFormart msg)
	{
		Debug.LogWarning ("密碼更新失敗!");
		UISingleton<UIConfirmationBox>.Instance.Show (Localization.Get("k2117"), null);
	}

	private void UserUpdateDeviceResponse(MsgFormart msg)
	{
		if (msg.GetCommand () == 7) 
		{
			UserUpdateDeviceSuccess (msg);
		} 
		else 
		{
			UserUpdateDeviceFailed (msg);
		}
	}

	/// <summary>
	/// Device binding results are only logged, and neither outcome opens a dialog.
	/// </summary>
	private void UserUpdateDeviceSuccess(MsgFormart msg)
	{
		Debug.Log ("設備綁定成功!繼續游戲");
	}

	private void UserUpdateDeviceFailed(MsgFormart msg)
	{
		Debug.LogWarning ("設備綁定失敗!請稍後重試");
	}
}
