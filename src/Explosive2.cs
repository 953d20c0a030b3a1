/*
 * Gives a destructible object health that drops when HIT_EXPLOSIVE events name its own GameObject.
 * When a hit takes that health to zero, it broadcasts an EXPLOSION event and spawns its effect
 * prefab. Awake registers the listener and Destroy unregisters it.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class Explosive2 : IListener
{
	public float radius;

	public float fHealth;

	public float damage;

	public GameObject explosionEffect;

	public Explosive2()
	{
		radius = 50f;
		fHealth = 50f;
		damage = 200f;
	}

	public virtual void Awake()
	{
		EventSystem.Register(this, (int)eEventTypes.HIT_EXPLOSIVE);
	}

	public virtual void Destroy()
	{
		EventSystem.UnRegister(this, (int)eEventTypes.HIT_EXPLOSIVE);
	}

	public override void CheckEvent(MyEvent e)
	{
		if (e.type == (int)eEventTypes.HIT_EXPLOSIVE)
		{
			// The event payload holds the GameObject that was hit in data[0] and the damage, boxed
			// as a float, in data[1].
			GameObject wWho = (GameObject)e.data[0];
			if (wWho == gameObject)
			{
				print("explosive got hurt");
				float wDamage = RuntimeServices.UnboxSingle(e.data[1]);
				fHealth -= wDamage;
				// Raises a blast event only on the hit that takes health to zero; the object itself
				// is not destroyed here.
				if (fHealth <= 0f && fHealth + wDamage > 0f)
				{
					// The blast payload is ordered as position, radius, damage, which is the order
					// Zombie's EXPLOSION handler unboxes.
					EventSystem.AddEvent(new MyEvent((int)eEventTypes.EXPLOSION, new object[3] { transform.position, radius, damage }));
					UnityEngine.Object.Instantiate(explosionEffect, transform.position, transform.rotation);
				}
			}
		}
	}
}
