/*
 * Declares an empty MonoBehaviour, Test, whose constructor, Start and Update do nothing.
 */
using UnityEngine;

namespace TempBratavan {
	public class Test : MonoBehaviour {

		public Test () {
		}

		void Start () {
			
		}

		void Update () {
			
		}

	}
}
