using System;
using System.Collections.Generic;

/// <summary>
/// One message to or from the account server: the session's UUID, the type (0 init, 1 user, 2 item
/// purchase), the area (which request or answer), the command (an answer's result) and the contents.
/// On the wire it is one line: the fields URL-escaped and joined by spaces.
/// </summary>
public class MsgFormart
{
	private string uuid = string.Empty;
	private int type;
	private int area;
	private int command;
	private List<string> message = new List<string> ();

	public void SetUUID(string uuid) { this.uuid = uuid ?? string.Empty; }

	public void SetType(int type) { this.type = type; }
	public int GetMsgType() { return type; }

	public void SetArea(int area) { this.area = area; }
	public int GetArea() { return area; }

	public int GetCommand() { return command; }

	public void SetMessage(List<string> message) { this.message = message ?? new List<string> (); }
	public List<string> GetMessage() { return message; }

	/// <summary>A user request (type 1) of this session, as the account panels send it.</summary>
	public static MsgFormart UserRequest(int area, params string[] message)
	{
		MsgFormart msg = new MsgFormart ();
		msg.SetUUID (initClient.GetInstance ().GetUUID ());
		msg.SetType (1);
		msg.SetArea (area);
		msg.SetMessage (new List<string> (message));
		return msg;
	}

	public string ToLine()
	{
		List<string> fields = new List<string> { uuid, type.ToString (), area.ToString (), command.ToString () };
		fields.AddRange (message);
		return string.Join (" ", fields.ConvertAll (f => Uri.EscapeDataString (f ?? string.Empty)));
	}

	public static MsgFormart FromLine(string line)
	{
		string[] fields = Array.ConvertAll (line.Split (' '), Uri.UnescapeDataString);
		MsgFormart msg = new MsgFormart ();
		msg.uuid = fields [0];
		msg.type = int.Parse (fields [1]);
		msg.area = int.Parse (fields [2]);
		msg.command = int.Parse (fields [3]);
		msg.message = new List<string> (fields).GetRange (4, fields.Length - 4);
		return msg;
	}
}
