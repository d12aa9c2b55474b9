/*
 * Shows one log row as a name and a body text; SetColor gives both labels the same colour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController 
{
	public class LogItem : MonoBehaviour 
	{
		[SerializeField]
		private Text _nameText;
		[SerializeField]
		private Text _mainText;

		public void Initialize(string name, string main) 
		{
			_nameText.text = name;
			_mainText.text = main;
		}

		public void SetColor(Color color) 
		{
			_nameText.color = color;
			_mainText.color = color;
		}

	}
}
