/*
 * Moves a Rigidbody by keyboard: the horizontal axis pushes it sideways, and Space jumps while
 * grounded.
 */
using UnityEngine;

public class JumperMan : MonoBehaviour {
    float horizontalInput;
    bool isGrounded;

	void Awake(){    
		gameObject.layer = 10;
	}

	// Update is called once per frame
	void Update () { 
		horizontalInput = Input.GetAxis("Horizontal");
		// Mask 1 tests layer 0 only, and Awake put this object on layer 10, so the body can't
		// detect itself as ground.
		isGrounded = Physics.CheckSphere(transform.position, 0.8f, 1);
		
		if(Input.GetKeyDown(KeyCode.Space) && isGrounded){
            Debug.Log("Jump");
			Vector3 tmp = GetComponent<Rigidbody>().velocity;
			tmp.y = 10;
			GetComponent<Rigidbody>().velocity = tmp;
		}

		GetComponent<Rigidbody>().AddForce(10 * horizontalInput * Vector3.right * Time.deltaTime, ForceMode.VelocityChange);
	}
}
