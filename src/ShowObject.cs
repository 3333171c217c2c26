using UnityEngine;

/// <summary>
/// The shown half of an object SyncManager creates: it stands where its SyncObject is.
/// </summary>
public class ShowObject : MonoBehaviour
{
	public SyncObject syncObject;

	public void Init(SyncObject sync)
	{
		syncObject = sync;
		transform.position = sync.transform.position;
	}
}
