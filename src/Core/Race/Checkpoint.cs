/*
 * Moves a racing tank through the lap. On entering this trigger, the tank gets a new return spot
 * and has the checkpoint recorded. A bot is steered to the next checkpoint given by RaceManager.
 * The tank is flagged as winner once its count reaches the race target.
 */
using UnityEngine;

namespace Core.Race
{
	public class Checkpoint : MonoBehaviour
	{
		[SerializeField] private RaceManager _raceManager;
		[SerializeField] private int _actNum;

		private void OnEnable()
		{
			if (!_raceManager)
				_raceManager = GetComponentInParent<RaceManager>();
		}

		private void OnTriggerEnter(Collider c)
		{
			var tank = c.GetComponentInParent<TankMain_Scr>();
			var bot = c.GetComponentInParent<Bot_Scr>();
			if (tank)
			{
				// Child 0 holds one return spot per racer; an opponent number of 22 gives 22 % 10
				// - 1 = 1, the second spot.
				tank.SetReturnDot(transform.GetChild(0).GetChild(tank.GetOpponentNum()%10-1));
				tank.AddCheckPoint(_actNum,_raceManager.GetNum(_actNum+1));
				if(bot)
					bot.SetCheckPoint(_raceManager.GetPoint(_actNum+1));
				if (tank.GetCheckPoints()>=_raceManager.GetTargetPoints())
				{
					tank.SetWin(true);
					if (tank.GetPlayer())
						MenuManager.Instance.ShowMenu(9);
				}
			}
		}
	}
}
