/*
 * Builds a keyed dialogue tree from a text asset and drives conversations through
 * DialogueController. ParseTextAsset reads lines into chunks, each closed by an End line. Each
 * chunk yields a main node keyed "<chunk>0" plus follow-up nodes such as "<chunk>1" or
 * "<chunk>2b", and the Response actions on those nodes call Talk with the next key. Talk pushes
 * the node for a key, ends the conversation when the key is absent, and intercepts key "00" to
 * hand in a pending quest. Quest turn-in state is set by QuestReadyToTurnIn and cleared inside
 * CompleteQuest's completion callback, which also fires the quest events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DG.Tweening;
using QFSW.QC.Actions;
using QFSW.QC.Utilities;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.Utilities;

namespace Wish
{
	// Nominal class that keeps a collection of Dialogue orgainzed as a tree
	public class DialogueTree
	{
		/// <summary>
		/// Only Talk reads this, and only for key "00": when true and a completable quest is
		/// pending, opening the first chunk hands the quest in instead of showing its node.
		/// </summary>
		public bool readyToTurnInQuest = false;
		/// <summary>
		/// Keys are the chunk number followed by a suffix. For example, chunk 2's main node is "20"
		/// and the second follow-up under option group 1 is "21b".
		/// </summary>
		private Dictionary<string, DialogueNode> tree = new Dictionary<string, DialogueNode>();
		/// <summary>
		/// Rewritten by every Option line that carries a function: it holds the name of a quest not
		/// yet done in the save, and is otherwise empty. The gift option is offered only if this is
		/// empty when the chunk ends.
		/// </summary>
		public string CurrentQuest { get; private set; }
		/// <summary>
		/// Null or whitespace means there is nothing to hand in; Talk and CompleteQuest both test
		/// it before acting.
		/// </summary>
		public string questToTurnIn;

		public NPCAI npc     { get; set; }
		public NPCQuestIcons QuestIcons { get; set; }

		// Events
		public UnityAction<string> TextFunction;
		/// <summary>
		/// Invoked whenever a conversation finishes: by farewell replies, by Talk to a missing key,
		/// and by the quest and gift reply actions.
		/// </summary>
		public UnityAction OnEnd;
		/// <summary>
		/// One-shot callback stored by QuestReadyToTurnIn and cleared once it has fired in
		/// CompleteQuest.
		/// </summary>
		public UnityAction onQuestTurnIn;
		public UnityAction onQuestComplete;
		/// <summary>
		/// Labels for the first reply after a gift. The label function picks one at random on each
		/// evaluation, and Range's exclusive upper bound lets all eight appear.
		/// </summary>
		private static readonly List<string> giftOptions = new List<string>()
		{
			"No problem.", "No sweat.", "Anytime!", "My pleasure.", "You bet!", "It's the least I could do.", "Don't mention it!",
			"You're welcome."
		};

		//add a node to the tree
		public void AddNode(string name, DialogueNode dialogueNode) 
		{
			// Dictionary.Add throws on a duplicate name, so each key can be added only once
			// between resets; the indexer replaces instead.
			tree.Add(name, dialogueNode);
		}

		//reset
		public void ResetTree( ) 
		{ 
			// ParseTextAsset calls this first, and only Option lines with a function set
			// CurrentQuest again, so a stale quest would otherwise survive a reparse.
			CurrentQuest = "";
			tree.Clear();
		}

		public bool ContainsKey(string key) 
		{
			return tree.ContainsKey(key);
		}

		/// <summary>
		/// Reading a missing key throws KeyNotFoundException, while writing adds or replaces
		/// without AddNode's duplicate check.
		/// </summary>
		public DialogueNode this [string i] {
			get 
			{
				return tree[i];
			}
			set 
			{
				tree[i] = value;
			}
		}
		// parse the passed file in to a tree
		public void ParseTextAsset(TextAsset text) 
		{
			ResetTree();

			//spit the text file into its components
			string[] fileContentsArray = Regex.Split( text.text, "\n|\r|\r\n" );
			string[] tempStringList;

			// This is not reset when a chunk ends, so a chunk with no Dialogue line of its own
			// reuses the previous chunk's text.
			string dialogueText = "";
			// Per-chunk buffers cleared after each End. A Response key is its label with
			// "Response" removed, so "Response2a" gives "2a".
			Dictionary<string, string> responseText = new Dictionary<string, string>();
			// Maps an option key to (label, function, permanent). Add throws if the same stripped
			// key appears twice in one chunk.
			Dictionary<string, (string, string, bool)> optionText = new Dictionary<string, (string, string, bool)>();
			// Prefix of every node key built from the current chunk; it is incremented after each
			// End.
			int currentChunk = 0;

			//here the tree is constructed
			for ( int i = 0; i < fileContentsArray.Length; i++ ) 
			{
				string currentLine = fileContentsArray[i];

				if (currentLine != "")
				{
					// A line such as "Option1::Hi::Quest a b" splits into the label, the shown
					// text and an optional function.
					tempStringList = Regex.Split( currentLine, "::|//" );
					//for now we want to have at least 2 items
					if ( tempStringList.Length >= 2 )
					{ 
						// add a node
						if ( tempStringList[0].Contains( "Dialogue" ) )
						{
							dialogueText = tempStringList[1];
						}
						//Add response
						else if (tempStringList[0].Contains( "Response" ))
						{ 
							responseText.Add( Regex.Replace(tempStringList[0], "Response|::", "") , tempStringList[1] );
						}
						else if (tempStringList[0].Contains("Option"))
						{
							string quest = "";
							bool isQuest = false;
							// A third part is a text function. For a Quest function, CheckForQuest
							// returns the quest name, and a quest already marked done in the save
							// leaves CurrentQuest empty.
							if (tempStringList.Length >= 3)
							{
								quest = tempStringList[2];
								isQuest = CheckForQuest(quest, out var result);
								CurrentQuest = SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter(result) ? "" : result;
								// A quest option is kept, with the quest icon prepended, only
								// while its quest is unfinished; an option for a finished quest is
								// dropped from the chunk.
								if (isQuest && CurrentQuest != "")
								{
									// Stripping removes Option, parentheses and Permanent, so
									// "Option(1a)Permanent" becomes key "1a"; the Permanent marker
									// sets the tuple's third item.
									optionText.Add(Regex.Replace(tempStringList[0], @"Option|::|\(|\)|Permanent", ""), ("<sprite=\"quest_assets\" index=0>" + tempStringList[1], quest, tempStringList[0].Contains("Permanent")));
								}
								else if (!isQuest) 
								{
									optionText.Add(Regex.Replace(tempStringList[0], @"Option|::|\(|\)|Permanent", ""), (tempStringList[1], quest, tempStringList[0].Contains("Permanent")));
								}
							}
							else
							{
								optionText.Add(Regex.Replace(tempStringList[0], @"Option|::|\(|\)|Permanent", ""), (tempStringList[1], quest, tempStringList[0].Contains("Permanent")));
							}
							
						}
					}

					// when the end is reached, parse the dialogue in to the tree
					if ( tempStringList[0].Contains( "End" ) ) 
					{ 
						List<(string, string, bool)> optionWithoutLetterList = new List<(string, string, bool)>();
						List<(string, string, bool)> optionsListA = new List<(string, string, bool)>();
						List<(string, string, bool)> optionListB = new List<(string, string, bool)>();
						List<(string, string, bool)> optionListC = new List<(string, string, bool)>();
						//this allows index based parsing
						foreach (var option in optionText)
						{
							// Keys with no a, b or c, such as "1", are top-level options. Lettered
							// keys are grouped by digit, and any lettered key without 1 or 2 goes
							// to group C.
							if (!option.Key.Contains("a") && !option.Key.Contains("b") && !option.Key.Contains("c"))
							{
								optionWithoutLetterList.Add(option.Value);
							}
							else if (option.Key.Contains("1"))
							{
								optionsListA.Add(option.Value);
							}
							else if (option.Key.Contains("2"))
							{
								optionListB.Add(option.Value);
							}
							else
							{
								optionListC.Add(option.Value);
							}
						}

						Dictionary<int, Response> responses = new Dictionary<int, Response>();
						Dictionary<int, Response> responsesA = new Dictionary<int, Response>();
						Dictionary<int, Response> responsesB = new Dictionary<int, Response>();
						Dictionary<int, Response> responsesC = new Dictionary<int, Response>();
						//declare the response dictionary (AKA closeout of the node)
						// if option list is not empty make use them
						for(int j = 0; j < optionsListA.Count; j++)
						{
							var option = optionsListA[j];
							string letter;
							// An option's position within its group picks the follow-up letter:
							// first gives "a", second "b", third "c", and the fourth onward falls
							// back to "a".
							switch (j)
							{
								case 0:
									letter = "a";
									break;
								case 1:
									letter = "b";
									break;
								case 2:
									letter = "c";
									break;
								default:
									letter = "a";
									break;
							}
							// Copies are needed because the lambdas run later, after currentChunk
							// has been incremented and the shared for variable j has moved on.
							var capturedChunk = currentChunk;
							var capturedIndex = j;
							
							responsesA.Add(capturedIndex, new Response
							{
								responseText = () => option.Item1,
								action = () => 
								{
									// Runs the option's function, marks this asset as seen in the
									// save under its name, and records today's day for this NPC.
									// It then moves on; for chunk 0's second group-A option the
									// key is "01b".
									TextFunction?.Invoke(option.Item2);
									GameSave.Instance.SetProgressBoolCharacter(text.name, true);
									GameSave.Instance.SetProgressIntCharacter("UsedDialogueCycle"+npc.NPCName, DayCycle.Day);
									Talk($"{capturedChunk.ToString()}1{letter}");
								}
							});
						}
						
						//do the same for B
						for(int j = 0; j < optionListB.Count; j++)
						{
							var option = optionListB[j];
							string letter;
							switch (j)
							{
								case 0:
									letter = "a";
									break;
								case 1:
									letter = "b";
									break;
								case 2:
									letter = "c";
									break;
								default:
									letter = "a";
									break;
							}
							var capturedChunk = currentChunk;
							var capturedIndex = j;
							
							responsesB.Add(capturedIndex, new Response
							{
								responseText =  () => option.Item1,
								action = () => 
								{
									TextFunction?.Invoke(option.Item2);
									GameSave.Instance.SetProgressBoolCharacter(text.name, true);
									GameSave.Instance.SetProgressIntCharacter("UsedDialogueCycle"+npc.NPCName, DayCycle.Day);
									Talk($"{capturedChunk.ToString()}2{letter}");
								}
							});
						}
						//do the same for C
						for(int j = 0; j < optionListC.Count; j++)
						{
							var option = optionListC[j];
							string letter;
							switch (j)
							{
								case 0:
									letter = "a";
									break;
								case 1:
									letter = "b";
									break;
								case 2:
									letter = "c";
									break;
								default:
									letter = "a";
									break;
							}
							var capturedChunk = currentChunk;
							var capturedIndex = j;
							
							responsesC.Add(capturedIndex, new Response
							{
								responseText = () => option.Item1,
								action = () => 
								{
									TextFunction?.Invoke(option.Item2);
									GameSave.Instance.SetProgressBoolCharacter(text.name, true);
									GameSave.Instance.SetProgressIntCharacter("UsedDialogueCycle"+npc.NPCName, DayCycle.Day);
									Talk($"{capturedChunk.ToString()}3{letter}");
								}
							});
						}
						// Top-level options are keyed 0, 1, 2 in list order and lead to
						// "<chunk>1", "<chunk>2" and "<chunk>3".
						for(int j = 0; j < optionWithoutLetterList.Count; j++)
						{
							var option = optionWithoutLetterList[j];
							var capturedChunk = currentChunk;
							var capturedIndex = j;
							responses.Add(capturedIndex, new Response
							{
								responseText = () => option.Item1,
								action = () => 
								{
									if (!option.Item3)
									{
										// A non-Permanent option removes itself from the main node
										// once chosen. This dictionary is shared with the
										// follow-up nodes that fall back to it, so the option
										// vanishes there too.
										tree[$"{capturedChunk}0"].responses.Remove(capturedIndex);
									}

									// The save is marked here only when group A is empty;
									// otherwise the group-A actions mark it.
									if (optionsListA.Count <= 0)
									{
										GameSave.Instance.SetProgressBoolCharacter(text.name, true);
										GameSave.Instance.SetProgressIntCharacter("UsedDialogueCycle"+npc.NPCName, DayCycle.Day);
									}
									// Talk runs before the NPC handles the function. A target with
									// no node, such as "01" when the chunk has no Response1, ends
									// the conversation.
									Talk($"{capturedChunk}{(capturedIndex + 1).ToString()}");
									npc?.HandleTextFunction(option.Item2);
								}
							});
						}

						// These conditions are evaluated once, when the chunk is parsed. The NPC
						// flags and CurrentQuest as they stand at this End decide whether the node
						// ever offers a gift.
						if ((npc) && npc.Romanceable && CurrentQuest.IsNullOrWhitespace() && !npc.gaveGiftForDay && !npc.overrideText)
						{
							ItemData giftItemData = null;

							responses.Add(9, new Response
							{
								responseText = () => "Give gift",
								action = () =>
								{
									// The gift flow pauses the player, opens the inventory in
									// gifting mode and waits for onGift.
									Player.Instance.AddPauseObject("gifting");
									// Events
									UnityAction<Item> onGift = (x) => 
									{
										// An invalid item ends gifting by releasing the pause,
										// without any reply.
										if (!ItemDatabase.ValidID(x.ID()))
										{
											Player.Instance.RemovePauseObject("gifting");
											return;
										}
										giftItemData = ItemDatabase.GetItemData(x);
										npc.Gift(x);
										// Half a second later a reply node is pushed; both of its
										// answers release the pause and end the conversation.
										DOVirtual.DelayedCall(.5f, () => 
										{
											DialogueController.Instance.PushDialogue(
													new DialogueNode
													{
														dialogueText = new List<string> { npc.GiftResponse(giftItemData) },
														responses = new Dictionary<int, Response>
														{
															{1, new Response
															{
																responseText = () => giftOptions[UnityEngine.Random.Range(0, giftOptions.Count)],
																action = () =>
																{
																	Player.Instance.RemovePauseObject("gifting");
																	OnEnd?.Invoke();
																}
															}},
															{2, new Response
															{
																responseText = () => "See ya!",
																action = () => { 
																	Player.Instance.RemovePauseObject("gifting");
																	OnEnd?.Invoke();
																}
															}}
														}
													}, 
													null, 
													true,
													true
												);
										});
										
									};
									
									// Gifting mode must be set with onGift registered for a chosen
									// item to reach the callback above.
									UIHandler.Instance.OpenInventory(0);
									Player.Instance.Inventory.SetGiftingMode(true, onGift);
								},
								
							});
							// The farewell is added only when the count is at most 3. Two options
							// plus the gift make 3, so "See ya!" is added; three options plus the
							// gift make 4, so it is not.
							if (responses.Count <= 3)
							{
								responses.Add(10, new Response
								{
									responseText = () => "See ya!",
									action = () =>
									{
										OnEnd?.Invoke();
									},

								});
							}
						}
						else if ((npc) && npc.ShopKeeper)
						{
							// Key -5 holds the sell option, which asks the NPC to open its UI
							// instead of moving through the tree.
							responses.Add(-5, new Response
							{
								responseText = () => " <sprite=\"gold_icon\" index=0> What are you selling?",
								action = () =>
								{
									npc.HandleTextFunction("OpenUI none");
								},

							});
							if (responses.Count <= 3)
							{
								responses.Add(10, new Response
								{
									responseText = () => "See ya!",
									action = () =>
									{
										OnEnd?.Invoke();
									},

								});
							}
						}else
						{
							// All other NPCs always get the farewell under key 10.
							responses.Add(10, new Response
							{
								responseText = () => "See ya!",
								action = () =>
								{ 
									OnEnd?.Invoke();
								},

							});
						}


						// set up dialogue based on what it is passed, if the option list is empty then us the default set of 
						// options for all responses A,B, and C
						// otherwise use the options in list A, etc...
						
						AddNode( currentChunk + "0", new DialogueNode { dialogueText = new List<string> { dialogueText }, responses = responses } ); 
						// Response1 to Response3 nodes use their group's lettered options when the
						// group has any; otherwise they reuse the main node's options, so the
						// player can choose again.
						if ( responseText.ContainsKey("1") )
						{
							AddNode(currentChunk + "1", new DialogueNode { dialogueText = new List<string> { responseText["1"] }, responses = (responsesA.Count >= 1 ? responsesA : responses) });
						}
						if ( responseText.ContainsKey("2") )
						{
							AddNode(currentChunk + "2", new DialogueNode { dialogueText = new List<string> { responseText["2"] }, responses = (responsesB.Count >= 1 ? responsesB : responses) });
						}
						if ( responseText.ContainsKey("3") )
						{
							AddNode(currentChunk + "3", new DialogueNode { dialogueText = new List<string> { responseText["3"] }, responses = (responsesC.Count >= 1 ? responsesC : responses) });
						}
						
						if ( responseText.ContainsKey("1a") )
						{
							// Nodes 1a to 1c always continue with the main options.
							AddNode( currentChunk + "1a", new DialogueNode { dialogueText = new List<string>() { responseText["1a"] }, responses = responses} );
						}
						if ( responseText.ContainsKey("1b") )
						{
							AddNode( currentChunk + "1b", new DialogueNode { dialogueText = new List<string>() { responseText["1b"] }, responses = responses} );
						}
						if ( responseText.ContainsKey("1c") )
						{
							AddNode( currentChunk + "1c", new DialogueNode { dialogueText = new List<string>() { responseText["1c"] }, responses = responses} );
						}
						
						if ( responseText.ContainsKey("2a") )
						{
							// For groups 2 and 3, an "(End)" marker is removed from the text and
							// gives the node null responses.
							AddNode( currentChunk + "2a", new DialogueNode { dialogueText = new List<string>() { Regex.Replace(responseText["2a"], @"\(End\)","") }, responses = responseText["2a"].Contains("(End)") ? null : responses} );
						}
						if ( responseText.ContainsKey("2b") )
						{
							AddNode( currentChunk + "2b", new DialogueNode { dialogueText = new List<string>() { Regex.Replace(responseText["2b"], @"\(End\)","") }, responses = responseText["2b"].Contains("(End)") ? null : responses} );
						}
						if ( responseText.ContainsKey("2c") )
						{
							AddNode( currentChunk + "2c", new DialogueNode { dialogueText = new List<string>() { Regex.Replace(responseText["2c"], @"\(End\)","") }, responses = responseText["2c"].Contains("(End)") ? null : responses} );
						}
						
						if ( responseText.ContainsKey("3a") )
						{
							AddNode( currentChunk + "3a", new DialogueNode { dialogueText = new List<string>() { Regex.Replace(responseText["3a"], @"\(End\)","") }, responses = responseText["3a"].Contains("(End)") ? null : responses} );
						}
						if ( responseText.ContainsKey("3b") )
						{
							AddNode( currentChunk + "3b", new DialogueNode { dialogueText = new List<string>() { Regex.Replace(responseText["3b"], @"\(End\)","") }, responses = responseText["3b"].Contains("(End)") ? null : responses} );
						}
						if ( responseText.ContainsKey("3c") )
						{
							AddNode( currentChunk + "3c", new DialogueNode { dialogueText = new List<string>() { Regex.Replace(responseText["3c"], @"\(End\)","") }, responses = responseText["3c"].Contains("(End)") ? null : responses} );
						}
					
					
						// Clearing these before the next chunk stops Add from failing on keys that
						// chunks reuse, such as "1".
						optionText.Clear();
						responseText.Clear();
						currentChunk++;
					}
				}
			}
		}

		// talk to a specific index of the tree, has the option to cancel any other dialogue trees that are existing
		public void Talk( string key, bool cancelDialogue = true )
		{
			// A pending quest counts as ready when its icons say complete or the quest's own
			// completion check passes.
			if(!questToTurnIn.IsNullOrWhitespace() && Player.Instance.QuestList.HasQuest(questToTurnIn) && (QuestIcons.QuestIsComplete || Player.Instance.QuestList.GetQuest(questToTurnIn).CheckForCompletion()))
			{
				// Only the first chunk's main node intercepts. Any other key, or
				// readyToTurnInQuest being false, falls through to normal navigation.
				if (key == "00" && readyToTurnInQuest)
				{
					var quest = SingletonBehaviour<QuestManager>.Instance.GetQuest(questToTurnIn);
					// With end text, completion waits until the player picks one of two replies.
					// Without it, the quest completes at once and no node is shown.
					if (!quest.endTex.IsNullOrWhitespace())
					{
						var dialogueController = DialogueController.Instance;
						dialogueController.PushDialogue(
							new DialogueNode
							{
								dialogueText = new List<string> { quest.endTex },
								responses = new Dictionary<int, Response>
								{
									{
										1, new Response
										{
											responseText = () => "No problem.",
											action = () =>
											{
												CompleteQuest();
												OnEnd?.Invoke();
											}
										}
									},
									{
										2, new Response
										{
											responseText = () => "See ya!",
											action = () =>
											{
												CompleteQuest();
												OnEnd?.Invoke();
											}
										}
									}
								}
							},
							null, true, false);
					}
					else
					{
						CompleteQuest();
					}
					
					return;
				}
			}
			if ( tree.ContainsKey(key) )
			{
				if ( cancelDialogue )
				{
					DialogueController.Instance.CancelDialogue();
				}
				DialogueController.Instance.PushDialogue( tree[key] );
			}
			else
			{
				// Unknown keys end the conversation, which is how option targets without a node
				// finish.
				OnEnd?.Invoke();
				DialogueController.Instance.CancelDialogue(true);
			}
		}

		/// <summary>
		/// Only a function whose first whitespace-separated word is Quest counts, and the quest
		/// name is its third word; "Quest x Fishing" gives "Fishing".
		/// </summary>
		protected bool CheckForQuest(string function, out string quest)
		{
			quest = "";
			
			if (function == "")
				return false;

			string[] stringParams = Regex.Split(function, @"\s+");
			string command = stringParams[0];

			/* Quest logic for Player here
		   Quest has unique command system, describes 
		   an action taken in relation to the quest     */
			if (command == "Quest")
			{
				quest = stringParams[2];
				return true;
			}
			return false;
		}

		public void CompleteQuest( UnityAction onComplete = null )
		{
			// Nothing happens unless a quest is pending. Everything else runs only when the
			// player's quest list invokes the completion callback.
			if(!questToTurnIn.IsNullOrWhitespace())
				Player.Instance.QuestList.CompleteQuest(questToTurnIn, () =>
				{
					onComplete?.Invoke();
					onQuestComplete?.Invoke();
					npc.Emote(false);
					onQuestTurnIn?.Invoke();
					// Cleared after firing so that a later turn-in cannot repeat this callback.
					onQuestTurnIn = null;
					questToTurnIn = "";
					if (npc != null)
					{
						npc.AddRelationship(2, 0);
					}
					// Leaves questToTurnIn null and the icons showing no quest.
					QuestNotReadyToTurnIn();
				});
		}
		/// <summary>
		/// Replaces any earlier pending quest and its callback.
		/// </summary>
		public void QuestReadyToTurnIn(string quest, UnityAction onQuestTurnIn = null) {
			QuestIcons?.QuestComplete();
			questToTurnIn = quest;
			this.onQuestTurnIn = onQuestTurnIn;
		}
		public void QuestNotReadyToTurnIn() {
			QuestIcons?.NoQuest();
			questToTurnIn = null;
		}

		void HandleTextFunction(string function) { 
			TextFunction?.Invoke(function);
		}
	}
}
