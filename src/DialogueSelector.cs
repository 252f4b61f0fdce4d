/*
 * Picks which dialogue text asset an NPC shows, using progress flags and relationship values from
 * GameSave. One overload ranks one-liner selections by priority and returns a random text from the
 * winner. The other walks dialogue cycles in order and returns the first unseen one whose
 * relationship requirement is met.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wish {
	public class DialogueSelector {
		public static TextAsset GetText(ref List<DialogueSelection> dialogueSelections) {
			if(dialogueSelections == null || dialogueSelections.Count <= 0)
				return null;
			// The first entry is the default and is taken without checking its tokens. Later
			// entries replace it only with a strictly higher priority and all tokens set, so ties
			// keep the earlier one. Example: priorities 1, 3 (tokens unmet) and 2 pick the 2.
			DialogueSelection d = dialogueSelections[0];
			foreach(DialogueSelection option in dialogueSelections) {
				if(option.priority > d.priority) {
					foreach(Progress token in option.characterProgressTokens) {
						if(!GameSave.Instance.GetProgressBoolCharacter(token.progressID))
							goto NoMatch;
					}
					foreach(Progress token in option.worldProgressTokens) {
						if(!GameSave.Instance.GetProgressBoolWorld(token.progressID))
							goto NoMatch;
					}
					d = option;
				}
				NoMatch:;
			}
			if(d == null || d.text == null || d.text.Count <= 0)
				return null;
			else
				return d.text[Random.Range(0, d.text.Count)];
		}
        		
		public static TextAsset GetText(ref List<DialogueCycle> dialogueCycles, string npcName, out DialogueCycle selectedCycle) {
			if(dialogueCycles == null || dialogueCycles.Count <= 0) {
				selectedCycle = null;
				return null;
			}
			foreach(DialogueCycle cycle in dialogueCycles) {
				if(cycle == null || cycle.text == null)
					continue;
				// A cycle counts as seen when a character progress flag named after its text asset
				// is set.
				if(GameSave.Instance.GetProgressBoolCharacter(cycle.text.name))
					continue;
				// A requirement of 0 or less always passes, and otherwise the NPC's relationship
				// entry must exist and be at least that high.
				if(cycle.relationshipRequirement <= 0 || (GameSave.Instance.CurrentSave.characterData.Relationships.ContainsKey(npcName) && GameSave.Instance.CurrentSave.characterData.Relationships[npcName] >= cycle.relationshipRequirement)) {
					selectedCycle = cycle;
					return cycle.text;
				} else {
					continue;
				}
			}
			
			selectedCycle = null;
			return null;
		}
	}
	
	[System.Serializable]
	public class DialogueSelection {
		public List<Progress> characterProgressTokens;
		public List<Progress> worldProgressTokens;
		public int priority = 1;
		public List<TextAsset> text;
	}
	[System.Serializable]
	public class DialogueCycle {
		public int relationshipRequirement;
		public TextAsset text;
		public List<DialogueSelection> oneLiners;
	}
}
