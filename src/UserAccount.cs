/*
 * Serializable email and password pair that login code caches through SaveOrLoad.
 */
using System;

//用於存儲用戶賬號信息
[Serializable]
public class UserAccount
{
	public string account = string.Empty;
	public string psw = string.Empty;

}
