/*
 * Asset holding description texts keyed by seed and mutation slot, searched linearly on each
 * lookup.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SeedMutationInfoDatabase", menuName = "Database/SeedMutationInfoDatabase")]
public class SeedMutationInfoDatabase : ScriptableObject
{
	[System.Serializable]
	public class SeedMutationInfo
	{
		public SeedEnum seed;
		public MutationSlotEnum slot;

		[TextArea]
		public string description;
	}

	public List<SeedMutationInfo> infos = new List<SeedMutationInfo>();

	public string GetInfo(SeedEnum seed, MutationSlotEnum slot)
	{
		// Takes the first entry that matches both seed and slot; with no match the caller gets an
		// empty string.
		var info = infos.Find(i => i.seed == seed && i.slot == slot);
		if (info == null)
			return "";
			
		return info.description;
	}
}
