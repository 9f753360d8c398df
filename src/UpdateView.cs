/*
 * Shared byte counters for the update, printed as downloaded/total by UpdateDownLoadSize.
 */
using UnityEngine;
using com.game.basescript;

public class UpdateView : Singleton<UpdateView>
{
	public int totalSize;
	public int downLoadSize;

	public void UpdateDownLoadSize ()
	{
		Debug.Log ("download:" + downLoadSize + "/" + totalSize);
	}
}
