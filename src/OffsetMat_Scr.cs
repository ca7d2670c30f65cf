/*
 * Steps one material's main texture offset to the right by _offsetLength every _timeBeiond seconds
 * and periodically resets it to zero, giving a looping stepped scroll.
 */
using System.Collections;
using UnityEngine;

public class OffsetMat_Scr : MonoBehaviour
{
	[SerializeField]
	private int _materialNum;
	[SerializeField]
	private float _timeBeiond;
	[SerializeField]
	private float _offsetLength;
	private int incrementI;

	private MeshRenderer _meshRenderer;
	private WaitForSeconds _waitForSenonds;

	void OnEnable()
	{
		_meshRenderer = GetComponent<MeshRenderer>();
		// The wait object is built once per enable, so later changes to _timeBeiond apply only
		// after re-enabling.
		_waitForSenonds = new WaitForSeconds(_timeBeiond);
		StartCoroutine(SetOffset());
	}

	private IEnumerator SetOffset()
	{
		while (true)
		{
			yield return _waitForSenonds;
			if (incrementI < 6)
				_meshRenderer.materials[_materialNum].SetTextureOffset("_MainTex", Vector2.right *
				(_meshRenderer.materials[_materialNum].GetTextureOffset("_MainTex").x + _offsetLength));
			else
			{
				// The reset sets the counter to 0 and the increment below makes it 1. The first
				// cycle therefore has six shifts, and every later cycle has five shifts before the
				// reset.
				incrementI = 0;
				_meshRenderer.materials[_materialNum].SetTextureOffset("_MainTex", Vector2.zero);
			}
			incrementI++;
		}
	}
}
