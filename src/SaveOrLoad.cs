/*
 * Stores serializable objects with BinaryFormatter, either plain (Load/Save) or through a DES
 * CryptoStream (Load2/Save2). Loads read from a Resources TextAsset or a file path and report any
 * failure by returning false. When the file is absent, a load also creates its directory. Saves
 * write to path plus .tmp and then replace the target. Save rethrows failures, while Save2 only
 * logs them.
 */
using UnityEngine;
using System.IO;
using System;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;

public static class SaveOrLoad
{
	//读取对象，使用的是默认的序列化和解码方式
	public static bool Load<T> (string path,bool isResourcePath, out T obj)
	{
		// obj is default(T) on every false return, so callers must check the result before using
		// it.
		obj = default(T);
		if (isResourcePath) {
			TextAsset ta = Resources.Load<TextAsset> (path);
			if (ta != null) {
				try{
					BinaryFormatter formatter = new BinaryFormatter ();
					Stream stream = new MemoryStream (ta.bytes);
					obj = (T)formatter.Deserialize (stream);
					stream.Close ();
				}
				catch(Exception e)
				{
					Debug.LogWarning (e.ToString ());
					Debug.LogWarning ("[Error][Load] deserialize failed in resources path, path = " + path);	
					return false;
				}
				return true;
			}
			// A missing resource asset returns false without any log line.
			return false;
		}

		if (File.Exists (path)) {
			Stream stream = null;
			try {
				BinaryFormatter formatter = new BinaryFormatter ();
				stream = File.Open (path, FileMode.Open);
				obj = (T)formatter.Deserialize (stream);
				stream.Close ();
			} catch (Exception e) {
				Debug.LogWarning (e.ToString ());
				if (stream != null)
					stream.Close ();
				Debug.LogWarning ("[Error][Load] deserialize failed in path --> " + path);	
				return false;
			}
			return true;
		} else {
			// The directory is created even though the load fails. This lets a first-run caller
			// such as Panel_Login2.OnOpen save straight after.
			string dir = Path.GetDirectoryName (path);
			if (!Directory.Exists (dir))
				Directory.CreateDirectory (dir);
		}
		Debug.LogWarning ("[Error][Load] not find file in path --> " + path);
		return false;
	}

	//读取对象，使用的是DES解码加序列化的方式，可以指定解码的算法
	public static bool Load2<T> (string path, bool isResourcePath, out T obj, string cryptic_key, string cryptic_value)
	{
		obj = default(T);

		// Checked before any resource or disk access, so a null string returns false at once.
		if(cryptic_key == null || cryptic_value == null)
		{
			Debug.LogWarning("地圖編輯器會調用此方法,需要脚本手動設置key和valuecryptic_key="+(cryptic_key == null ? "null" : "***")+" cryptic_value="+(cryptic_value == null ? "null" : "***"));
			return false;
		}

		if (isResourcePath) {
			TextAsset ta = Resources.Load<TextAsset> (path);
			if (ta != null) {
				Stream stream = null;
				CryptoStream cryptoStream = null;
				try {
					DESCryptoServiceProvider des = new DESCryptoServiceProvider ();
					// DES uses an 8-byte key and IV, so each string must be 8 ASCII characters.
					// Any other length makes the setter throw, and the catch below returns false.
					des.Key = System.Text.Encoding.ASCII.GetBytes (cryptic_key);
					des.IV = System.Text.Encoding.ASCII.GetBytes (cryptic_value);

					stream = new MemoryStream (ta.bytes);
					cryptoStream = new CryptoStream(stream,des.CreateDecryptor(), CryptoStreamMode.Read);
					BinaryFormatter formatter = new BinaryFormatter ();
					obj = (T)formatter.Deserialize (cryptoStream);

					cryptoStream.Close ();
					stream.Close ();
				} catch (Exception e) {
					Debug.LogWarning (e.ToString ());
					if (cryptoStream != null)
						cryptoStream.Close ();
					if (stream != null)
						stream.Close ();
					Debug.LogWarning ("[Error][Load2] deserialize failed in resources path, path = " + path);
					return false;
				}
				return true;
			}
			Debug.LogWarning ("[Error][Load2] not find text asset in resources path, path = " + path);
			return false;
		}

		if (File.Exists (path)) {
			FileStream fs = null;
			CryptoStream cs = null;
			try {

				DESCryptoServiceProvider des = new DESCryptoServiceProvider ();
				des.Key = System.Text.Encoding.ASCII.GetBytes (cryptic_key);
				des.IV = System.Text.Encoding.ASCII.GetBytes (cryptic_value);

				fs = File.OpenRead (path);
				cs = new CryptoStream(fs,des.CreateDecryptor(), CryptoStreamMode.Read);
				BinaryFormatter formatter = new BinaryFormatter ();
				obj = (T)formatter.Deserialize (cs);
				cs.Close ();
				fs.Close ();

			} catch (Exception e) {
				Debug.LogWarning (e.ToString ());
				if (cs != null)
					cs.Close ();
				if (fs != null)
					fs.Close ();
				Debug.LogWarning ("[Error][Load2] deserialize failed in path --> " + path);
				return false;
			}
			return true;
		} else {
			string dir = Path.GetDirectoryName (path);
			if (!Directory.Exists (dir))
				Directory.CreateDirectory (dir);
		}
		Debug.LogWarning ("[Error][Load2] not find file in path --> " + path);
		return false;
	}

	//保存对象，使用的是默认的序列化和解码方式
	public static void Save (string path, object obj)
	{
		// A null object is logged and skipped, and any existing file is left untouched.
		if (obj == null) {
			Debug.LogWarning ("[Error][Save] object is null ref, path --> " + path);
			return;
		}

		string dir = Path.GetDirectoryName (path);
		if (!Directory.Exists (dir))
			Directory.CreateDirectory (dir);

		FileStream fileStream = null;
		try{
			// 先写入临时文件，写完再替换原存档，失败时原存档不受影响
			BinaryFormatter formatter = new BinaryFormatter();
			fileStream = File.Create(path + ".tmp");
			formatter.Serialize (fileStream, obj);
			fileStream.Close();
			// The temp file is closed first so it is complete. The old file is deleted because
			// File.Move throws when the target exists.
			if (File.Exists (path))
				File.Delete (path);
			File.Move (path + ".tmp", path);
		}catch(Exception e)
		{
			Debug.LogWarning (e.ToString ());
			if (fileStream != null)
				fileStream.Close ();
			Debug.LogWarning ("[Error][Save] serialize object failed in path --> " + path);
			throw;	// 原存档仍在，调用者须由此得知保存失败
		}
	}

	//保存对象，使用的是DES解码加序列化的方式，可以指定解码的算法
	public static void Save2 (string path, object obj, string cryptic_key, string cryptic_value)
	{
		if (obj == null) {
			Debug.LogWarning ("[Error][Save2] object is null ref, path --> " + path);
			return;
		}

		// Returns before the directory is created, so a null string writes nothing at all.
		if(cryptic_key == null || cryptic_value == null)
		{
			Debug.LogWarning("當程序調用OnApplcation函數后會調用，cryptic_key="+(cryptic_key == null ? "null" : "***")+" cryptic_value="+(cryptic_value == null ? "null" : "***"));
			return;
		}

		string dir = Path.GetDirectoryName (path);
		if (!Directory.Exists (dir))
			Directory.CreateDirectory (dir);

		FileStream fileStream = null;
		try {
			
			DESCryptoServiceProvider des = new DESCryptoServiceProvider();
			 des.Key = System.Text.Encoding.ASCII.GetBytes ( cryptic_key);
			// The same 8-character rule as in Load2 applies. A bad length throws here, before the
			// temp file is created.
			des.IV = System.Text.Encoding.ASCII.GetBytes (cryptic_value);

			// 先写入临时文件，写完再替换原文件
			fileStream = File.Create (path + ".tmp");
			CryptoStream cryptoStream = new CryptoStream(fileStream,des.CreateEncryptor(), CryptoStreamMode.Write);

			BinaryFormatter formatter = new BinaryFormatter ();
			formatter.Serialize (cryptoStream, obj);
			// Closing the CryptoStream writes the final padded block. The move must wait until
			// then, or the file would be cut short.
			cryptoStream.Close ();
			fileStream.Close ();
			if (File.Exists (path))
				File.Delete (path);
			File.Move (path + ".tmp", path);
		} catch (Exception e) {
			
			// Failures are logged and not rethrown, so the caller gets no signal. The old file
			// survives unless the error came after its delete.
			Debug.LogWarning (e.ToString ());
			if (fileStream != null)
				fileStream.Close ();
			Debug.LogWarning ("[Error][Save2] serialize object failed in path --> " + path);
		}

	}
}
