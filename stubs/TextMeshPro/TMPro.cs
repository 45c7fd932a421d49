// Stand-in for the TextMeshPro text plug-in: a text component that keeps its text.
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : MonoBehaviour
	{
		public string text = "";
	}
}
