/*
 * Plays a hit sound for each Ball entering on the OtherBall layer, and passes target balls with
 * this pocket's sphere collider to the parent Table's Sink.
 */
using UnityEngine;

public class Pocket : MonoBehaviour {    
	void OnTriggerEnter(Collider other) {
		if (other.gameObject.layer == LayerMask.NameToLayer("OtherBall")){
			Ball ball = other.gameObject.GetComponent<Ball>();
			if(ball != null){
				SoundController.Instance().PlaySound(SoundController.SoundType.BALL_ON_BUMPER_HARD,1,1);
				if(ball.isTargetBall){
					GetComponentInParent<Table>().Sink(ball,GetComponent<SphereCollider>());
				}
			}
		}
	}
}
