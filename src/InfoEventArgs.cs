using System;

/// <summary>
/// What an event carries to its listeners.
/// </summary>
public class InfoEventArgs : EventArgs
{
	public object[] datas;

	public InfoEventArgs(params object[] datas)
	{
		this.datas = datas;
	}
}
