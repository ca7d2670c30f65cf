/*
 * Pushes a rigidbody straight upward with a fixed force each time Jump is called.
 */
using System;
using UnityEngine;

[Serializable]
public class JumpPU
{
    [SerializeField]
    private float _jumpForce = 40000f;

    public void Jump(Rigidbody rb)
    {
        rb.AddForce(Vector3.up * _jumpForce);
    }

}
