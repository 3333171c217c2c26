/*
 * Password reset screen: Start wires the three buttons. Get-code sends the typed email, reset
 * sends email, code and new password, and each shows a tip first. Back swaps in the login panel.
 */
using UnityEngine;

public class Panel_ResetPsw : UISingleton<Panel_ResetPsw> {

	//返回按钮
	[SerializeField]
	private GameObject btnBack;
	//獲取驗證碼按鈕
	[SerializeField]
	private GameObject btnGetCode;
	//重置密碼按鈕
	[SerializeField]
	private GameObject btnResetPsw;
	//輸入郵箱
	[SerializeField]
	private GameObject inputEmail;
	//輸入驗證碼
	[SerializeField]
	private GameObject inputCode;
	//輸入新密碼
	[SerializeField]
	private GameObject InputPsw;

	// Use this for initialization
	void Start () {

		// Assigning onClick replaces any handler these buttons already had rather than adding one.
		UIEventListener.Get (btnBack).onClick = ClickBtnBack;
		UIEventListener.Get (btnGetCode).onClick = ClickBtnGetCode;
		UIEventListener.Get (btnResetPsw).onClick = ClickBtnResetPsw;
	}

	//點擊獲取驗證碼，驗證碼會發到郵箱
	private void ClickBtnGetCode(GameObject go)
	{
		GameUIControl.Instance.ShowTips (true,Localization.Get("k2169"));
		// The input is read at click time, so whatever the field holds then is sent, empty text
		// included.
		TCPHandler.GetInstance.SendMessage (MsgFormart.UserRequest (10, inputEmail.GetComponent<UIInput>().value));
	}

	//點擊重置密碼，發送郵箱、驗證碼和新密碼
	private void ClickBtnResetPsw(GameObject go)
	{
		GameUIControl.Instance.ShowTips (true,Localization.Get("k2169"));
		TCPHandler.GetInstance.SendMessage (MsgFormart.UserRequest (8, inputEmail.GetComponent<UIInput>().value, inputCode.GetComponent<UIInput>().value, InputPsw.GetComponent<UIInput>().value));
	}

	//点击返回按钮后回到登錄界面
	private void ClickBtnBack(GameObject go)
	{
		// The login panel loads first, and this panel is deleted only in the callback, once the
		// login panel exists.
		GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Panel_Login2, (GameObject gu) => GameUIControl.Instance.DeletePanel (base.gameObject));
	}
}
