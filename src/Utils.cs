using System.Text.RegularExpressions;

/// <summary>
/// Checks of what the player types in the account panels.
/// </summary>
public static class Utils
{
	// name@domain.tld
	public static bool EmailCheck(string email)
	{
		return email != null && Regex.IsMatch (email, @"^[\w.+-]+@[\w-]+(\.[\w-]+)+$");
	}

	// 6 to 16 characters, letters and digits only, at least one of each
	public static bool isNumAndEnch(string psw)
	{
		return psw != null && Regex.IsMatch (psw, @"^(?=.*[0-9])(?=.*[A-Za-z])[0-9A-Za-z]{6,16}$");
	}
}
