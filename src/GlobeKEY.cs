/*
 * Lazily created GameObject singleton holding session key strings: init stores a hash of the
 * device's unique identifier, and UserDispatch sets the key and value after login.
 */
using UnityEngine;

public class GlobeKEY : MonoBehaviour {

	private static GlobeKEY instance;
	public string encrypt_key{ get; set; }
	public string encrypt_value{ get; set; }
	public string device_key { get; private set; }

	private GlobeKEY()
	{
		
	}


	public static GlobeKEY GetInstance
	{
		get
		{
			// The first access creates a GameObject named GlobeKEY and attaches this component to
			// it.
			if(instance == null)
			{

				GameObject go = new GameObject();
				go.name = "GlobeKEY";
				instance = go.AddComponent<GlobeKEY>();
			}
			return instance;
		}
	}

	public void init()
	{
		string deviceIdentification = string.Empty;

		//手机端直接使用传准识别码
		deviceIdentification = MD5Hash.Get (SystemInfo.deviceUniqueIdentifier);

		device_key = deviceIdentification;
	}
	// Use this for initialization
	void Start () {
		
	}
	

}
