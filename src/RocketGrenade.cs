/*
 * On Start, marks itself as a rocket, faces its target unless the target is Vector3.zero, and
 * pushes itself forward by addForce.
 */
using UnityEngine;

public class RocketGrenade : Grenade {
    public Rigidbody rigid;
    public Vector3 target;
    public float addForce;

    private void Start() {
        this.Rocket = true;
        if (target != Vector3.zero) {
            this.transform.LookAt(target);
        }
        rigid.AddForce(transform.forward * addForce);
    }
}
