/*
 * Sign-up screen: sign-up shows a tip and sends the typed email and password, and back loads the
 * login panel, then deletes this one.
 */
using UnityEngine;

public class Panel_Signup : UISingleton<Panel_Signup> {

	//返回按钮
	[SerializeField]
	private GameObject btnBack;
	//註冊按鈕
	[SerializeField]
	private GameObject btnSignup;
	//輸入郵箱
	[SerializeField]
	private GameObject inputEmail;
	//輸入密碼
	[SerializeField]
	private GameObject InputPsw;

	// Use this for initialization
	void Start () {

		UIEventListener.Get (btnBack).onClick = ClickBtnBack;
		UIEventListener.Get (btnSignup).onClick = ClickBtnSignup;
	}

	//點擊註冊按钮，發送郵箱和密碼，激活碼會發到郵箱
	private void ClickBtnSignup(GameObject go)
	{
		GameUIControl.Instance.ShowTips (true,Localization.Get("k2169"));
		// Request code 2 takes two fields, email then password, read from the inputs at click
		// time.
		TCPHandler.GetInstance.SendMessage (MsgFormart.UserRequest (2, inputEmail.GetComponent<UIInput>().value, InputPsw.GetComponent<UIInput>().value));
	}

	//点击返回按钮后回到登錄界面
	private void ClickBtnBack(GameObject go)
	{
		GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Panel_Login2, (GameObject gu) => GameUIControl.Instance.DeletePanel (base.gameObject));
	}
}
