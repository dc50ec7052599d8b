/*
 * Helpers over transforms: a name search through descendants, setting one layer on a whole
 * hierarchy, and sending a message to an object found by name.
 */
using UnityEngine;

namespace VeldaVel.Util {
	public static class TransformUtil {
		public static Transform FindChildRecursively(Transform root, string name) {
			// Direct children are checked before descending, so a match directly under root wins
			// over a deeper one in an earlier branch.
			var sub = root.FindChild(name);
			if (null != sub) {
				return sub;
			}
			foreach (Transform child in root) {
				sub = FindChildRecursively(child, name);
				if (null != sub) {
					return sub;
				}
			}

			return null;
		}

		public static void SetLayer(Transform root, int layer) {
			if (null == root) {
				return;
			}

			root.gameObject.layer = layer;
			for (var i = 0; i < root.childCount; ++i) {
				var child = root.GetChild(i);
				if (null == child) {
					continue;
				}
				SetLayer(child, layer);
			}
		}

		public static void SendObjectMessage(string objectName, string funcName) {
			var obj = GameObject.Find(objectName);
			if (null == obj) {
				return;
			}
			// DontRequireReceiver keeps it from logging an error when no component handles
			// funcName.
			obj.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		}
	}
}
