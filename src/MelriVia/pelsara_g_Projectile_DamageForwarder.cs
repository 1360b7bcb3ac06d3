using UnityEngine;


namespace MelriVia
{
	//This class is built for linkedMeshes, doors, mechs, and other ways to forward damage from
	//a collider to a damage handler
	public class pelsara_g_Projectile_DamageForwarder : pelsara_g_Projectile_Damage
	{
	}
}
