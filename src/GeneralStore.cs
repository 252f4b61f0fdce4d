/*
 * An NPCAI that passes every text function to the base NPCAI handler before reading its command
 * word.
 */
using UnityEngine;
using static QFSW.QC.Utilities.LoggingUtility;

namespace Wish {
	public class GeneralStore : NPCAI {
		protected override void HandleTextFunctionInternal(string[] functionParams)
		{
			base.HandleTextFunctionInternal(functionParams);
			
			var command = functionParams[0];
		}
	}
}
