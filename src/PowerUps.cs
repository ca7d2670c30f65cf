/*
 * Fixed-effect pickup: a touching tank that can move gets either a speed boost, undone five
 * seconds later, or an upward jump force. Either way the pickup hides, and on reappearing it picks
 * Speed or Jump at random. The separate top-level PowerUps enum lists the power-ups a tank can
 * hold.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PowerUp_Scr : MonoBehaviour
{
	public enum PowerUps
	{
		Speed,
		Jump
	};

	[SerializeField] private PowerUps _powerUpsEnum;
	[SerializeField] SpeedPU _speedPU;
	[SerializeField] private JumpPU _jumpPU;
	[SerializeField] private float _rebornTime = 5f;
	private TankMain_Scr _actTank;
	/// <summary>
	/// Boosted tanks waiting for their reset, oldest first; each SpeedOff call dequeues one, and
	/// since every boost lasts the same five seconds they end in the order they began.
	/// </summary>
	private readonly Queue<TankMain_Scr> _speedTanks = new Queue<TankMain_Scr>();
	

	private void OnTriggerEnter(Collider collider)
	{
		_actTank = collider.GetComponentInParent<TankMain_Scr>();
		if (!_actTank)
			return;

		if (_actTank.GetMove())
		{
			switch (_powerUpsEnum)
			{
				case PowerUps.Speed:
					_speedPU.SpeedBonusOn(_actTank);
					_speedTanks.Enqueue(_actTank);
					// SpeedOff is called by name, so renaming that method breaks the reset
					// silently.
					Invoke("SpeedOff",5);
					break;
				case PowerUps.Jump:
					_jumpPU.Jump(_actTank.GetRigidbody());
					break;
				default:
					Debug.Log("Something wrong :(");
					break;
			}
			Getting();
		}
		else
		{
			Getting();
		}
		
	}

	private void Getting()
	{
		Invoke("Active",_rebornTime);
		gameObject.SetActive(false);
	}

	private void Active()
	{
		gameObject.SetActive(true);
		// Integer Random.Range excludes 2, so this is 0 or 1: Speed or Jump.
		_powerUpsEnum = (PowerUps) UnityEngine.Random.Range(0, 2);
	}


	


	private void SpeedOff()
	{
		_speedPU.SpeedBonusOff(_speedTanks.Dequeue());
	}
	
	
	[Serializable]
	public class SpeedPU
	{
		[SerializeField] private float _addMaxSpeed = 25f;
		[SerializeField] private float _addSpeed = 25000f;
		

		public void SpeedBonusOn( TankMain_Scr tank)
		{
			tank.AddMove(_addMaxSpeed,_addSpeed);
		}
		
		public void SpeedBonusOff(TankMain_Scr tank)
		{
			// Passing zeros to AddMove is what ends the boost; no stored amounts are subtracted.
			tank.AddMove(0,0);
		}
	}

	[Serializable]
	public class JumpPU
	{
		[SerializeField] private float _jumpForce = 50000f;
		

		public void Jump(Rigidbody rb)
		{
			rb.AddForce(new Vector3(0,1,0) * _jumpForce);
		}
	}
	
}

/// <summary>
/// The power-up a tank holds: a pickup gives one of Speed to Shield, and MenuManager's button 0
/// stands for None.
/// </summary>
public enum PowerUps
{
	None,
	Speed,
	Jump,
	Bomb,
	Shield
}
