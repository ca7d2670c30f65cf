/*
 * Treats its children as the ordered checkpoints and maps any running checkpoint index onto a
 * child, wrapping by the child count. Every ten seconds it checks that some tank still belongs to
 * the player. If tanks exist but none is the player's, it reports a maximum failure to the socket
 * singleton.
 */
using System.Collections;
using UnityEngine;

namespace Core.Race
{
	public class RaceManager : MonoBehaviour
	{
		[SerializeField] private int _targetCheckPoints;
		private Transform _selfTrans;
		private bool _isFail;

		private void OnEnable()
		{
			_selfTrans = transform;
			StartCoroutine(BadDeals());
		}

		private IEnumerator BadDeals()
		{
			while (true)
			{
				yield return new WaitForSeconds(10);
				SearchMainTank();
				
			}
		}

		private void SearchMainTank()
		{
			// Starts as failed and is cleared by any player tank, so with no tanks at all the
			// report below is skipped.
			_isFail = true;
			foreach (TankMain_Scr tank in FindObjectsOfType<TankMain_Scr>())
			{
				if (tank.GetPlayer())
				{
					_isFail = false;
				}
			}

			if (_isFail && FindObjectsOfType<TankMain_Scr>().Length > 0)
			{
				SocketConnect_Scr.Instance.AddFail(SocketConnect_Scr.Instance.GetMaxFail());
				SocketConnect_Scr.Instance.SearchProblem();
			}
				
		}

		public Transform GetPoint(int pointNum)
		{
			int a = 0;
			Transform point = null;
			
			// With 5 children, index 12 fails the test at a = 0 and a = 1 and passes at a = 2,
			// returning child 12 - 10 = 2; GetNum gives the same 2.
			while (point == null)
			{
				if (pointNum < _selfTrans.childCount * (a + 1))
				{
					point = _selfTrans.GetChild(pointNum - _selfTrans.childCount*a);
				}
					
				a++;
			}

			return point;
		}

		public int GetNum(int pointNum)
		{
			int a = 0;
			while(pointNum >= _selfTrans.childCount * (a + 1))
			{a++;}
			return pointNum - _selfTrans.childCount * a;
		}

		public int GetTargetPoints()
		{
			return _targetCheckPoints;
		}
	}
}
