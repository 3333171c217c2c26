using UnityEngine;

/// <summary>
/// The networked half of an object SyncManager creates (its NetworkView carries the object's view id);
/// the shown half is its ShowObject.
/// </summary>
[RequireComponent(typeof(NetworkView))]
public class SyncObject : MonoBehaviour
{
	public NetworkPlayer owner;
	public ShowObject showObject;
	public bool autoDelete;
	public int identifer;

	public void Init(NetworkPlayer owner, ShowObject show, bool autoDelete, int identifer)
	{
		this.owner = owner;
		this.showObject = show;
		this.autoDelete = autoDelete;
		this.identifer = identifer;
	}

	// removed from SyncManager without being destroyed: both halves are put away
	public virtual void HandleDestroy()
	{
		if (showObject != null)
		{
			showObject.gameObject.SetActive (false);
		}
		gameObject.SetActive (false);
	}
}
