/*
 * Account activation panel: activating shows a waiting tip and sends the typed email and code to
 * the account server as a user request, and going back swaps in the login panel.
 */
using UnityEngine;

public class Panel_ActiveUser : UISingleton<Panel_ActiveUser> {

	//返回按钮
	[SerializeField]
	private GameObject btnBack;
	//激活按鈕
	[SerializeField]
	private GameObject btnActive;
	//輸入郵箱
	[SerializeField]
	private GameObject inputEmail;
	//輸入激活碼
	[SerializeField]
	private GameObject inputCode;

	// Use this for initialization
	void Start () {

		UIEventListener.Get (btnBack).onClick = ClickBtnBack;
		UIEventListener.Get (btnActive).onClick = ClickBtnActive;
	}

	//點擊激活按钮，發送郵箱和郵件中的激活碼
	private void ClickBtnActive(GameObject go)
	{
		GameUIControl.Instance.ShowTips (true,Localization.Get("k2169"));
		TCPHandler.GetInstance.SendMessage (MsgFormart.UserRequest (6, inputEmail.GetComponent<UIInput>().value, inputCode.GetComponent<UIInput>().value));
	}

	//点击返回按钮后回到登錄界面
	private void ClickBtnBack(GameObject go)
	{
		// This panel is deleted only in the load callback, once the login panel has loaded.
		GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Panel_Login2, (GameObject gu) => GameUIControl.Instance.DeletePanel (base.gameObject));
	}
}
