/*
 * One dialogue reply: a label function, the action run when chosen, and an enabled flag that
 * defaults to true.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Wish {
	public class Response {
		public StringFunction responseText;
		public UnityAction action;
		public bool enabled = true;
	}
}
