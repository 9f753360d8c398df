/*
 * XORs the array in place with a repeating fixed key, so applying it twice restores the input.
 */
using System.Text;
using UnityEngine;

namespace com.game
{
	public class Main : MonoBehaviour
	{
		public static byte[] GetCodeBytes (byte[] bytes)
		{
			byte[] key = Encoding.ASCII.GetBytes ("com.game.Main");
			for (int i = 0; i < bytes.Length; i++)
				bytes [i] ^= key [i % key.Length];
			return bytes;
		}
	}
}
