using System;
using System.Text;

/// <summary>
/// The exception that is thrown when BER-decoding an X.509 certificate.
/// </summary>
[Serializable]
public sealed class BerDecodeException : Exception, System.Runtime.Serialization.ISerializable {

	/// <summary>
	/// Stays 0 when a constructor without a position is used, so Message then reports "(Position
	/// 0)".
	/// </summary>
	private int m_position;

	/// <summary>
	/// Creates a new BER-decode exception with the default
	/// <see cref="Exception.Message"/>.
	/// </summary>
	public BerDecodeException() {
	}

	/// <summary>
	/// Creates a new BER-decode exception with the specified
	/// <paramref name="message"/> and the default
	/// <see cref="Position"/>.
	/// </summary>
	/// <param name="message">
	/// The message that describes the error.
	/// </param>
	public BerDecodeException(string message) : base(message) {
	}

	/// <summary>
	/// Creates a new BER-decode exception with the specified
	/// <paramref name="message"/> and <paramref name="ex"/>.
	/// </summary>
	/// <param name="message">
	/// The message that describes the error.
	/// </param>
	/// <param name="ex">
	/// The <see cref="Exception" /> instance that caused the
	/// current exception.
	/// </param>
	public BerDecodeException(string message, Exception ex) : base(message, ex) {
	}

	/// <summary>
	/// Creates a new BER-decode exception with the specified
	/// <paramref name="message"/> and <paramref name="position"/>.
	/// </summary>
	/// <param name="message">
	/// The message that describes the error.
	/// </param>
	/// <param name="position">
	/// A <see cref="int"/> that identifies the decoding error's position.
	/// </param>
	public BerDecodeException(string message, int position) : base(message) {
		m_position = position;
	}

	/// <summary>
	/// Creates a new BER-decode exception with the specified
	/// <paramref name="message"/>, <paramref name="position"/>, and
	/// <paramref name="ex"/>.
	/// </summary>
	/// <param name="message">
	/// The message that describes the error.
	/// </param>
	/// <param name="position">
	/// A <see cref="int"/> that identifies the decoding error's position.
	/// </param>
	/// <param name="ex">
	/// The <see cref="Exception" /> instance that caused the
	/// current exception.
	/// </param>
	public BerDecodeException(string message, int position, Exception ex) : base (message, ex){
		m_position = position;
	}

	/// <summary>
	/// Restores serialized data.
	/// </summary>
	private BerDecodeException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base (info, context) {
		// Reads the "Position" entry that GetObjectData writes, so both must use the same key.
		m_position = info.GetInt32("Position");
	}

	/// <summary>
	/// Gets a <see cref="int"/> that identifies the decoding
	/// error's position.
	/// </summary>
	/// <value>
	/// A <see cref="int"/> that identifies the decoding error's
	/// position.
	/// </value>
	public int Position {
		get { return m_position; }
	}

	/// <summary>
	/// Gets a message that describes the current exception.
	/// </summary>
	/// <value>
	/// A message that describes the current exception.
	/// </value>
	public override string Message {
		get {
			StringBuilder builder = new StringBuilder(base.Message);
			// The position and a trailing newline are always appended. For example, base message
			// "Bad length" with position 12 gives "Bad length (Position 12)" followed by a line
			// break.
			builder.AppendFormat(" (Position {0}){1}", m_position, Environment.NewLine);
			return builder.ToString();
		}
	}

	/// <summary>
	/// Implements <see cref="System.Runtime.Serialization.ISerializable"/>.
	/// </summary>
	[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true) ]
	public override void GetObjectData(
		System.Runtime.Serialization.SerializationInfo info,
		System.Runtime.Serialization.StreamingContext context) {
		// Base fields are stored first, then the position under the key the deserialization
		// constructor reads.
		base.GetObjectData(info, context);
		info.AddValue("Position", m_position);
	}
}
