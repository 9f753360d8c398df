/*
 * An empty MonoBehaviour with no members of its own.
 */
using UnityEngine;

namespace Assets.Plugins.SDKManager
{
	public class UpdateDataManager : MonoBehaviour
	{
	}
}
