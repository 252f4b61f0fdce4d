/*
 * A dialogue node holds text lines and numbered responses; ProcessText splits each line at "[]"
 * markers into separate lines and drops empty pieces.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wish {
	public class DialogueNode {
		public List<string> dialogueText;
		public Dictionary<int, Response> responses;

		public void ProcessText() {
			var list = new List<string>();

			foreach (var i in dialogueText.Select(s => s.Split(new[] {"[]"}, System.StringSplitOptions.RemoveEmptyEntries)))
				list.AddRange(i);

			dialogueText = list;
		}
	}
}
