using UnityEngine;

namespace MelriVia
{
	public class pelsara_Data_Ammo_Clip : ScriptableObject
	{
		public byte connector;
		public byte roundsPerTracer;

		//Defines the data type of magazine
		public int capacity;

		public string nameDisplay;

		public pelsara_Data_Ammo_Item ammoItem;
	}
}
