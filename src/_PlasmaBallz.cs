/*
 * Runs a plasma ball attack. The ball grows and charges, jumps to the top corner on the boss's
 * side, then sweeps across the arena dropping fire while its lights dim, and finally shrinks and
 * removes the object. Run drives the timeline and starts PopFires and FadeAllLights at fixed
 * points. Ball_Anim and Static_Anim loop sprites until the object is destroyed. The side is read
 * from the root object Boss5 twice: once for the corner move and once for the sweep.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using XInputDotNetPure;

public class _PlasmaBallz : MonoBehaviour {

	public GameObject Ball;
	 public GameObject Static;
	    public GameObject Fire;
		public AudioSource sfx_charge;
        public AudioSource sfx_shock;
        public AudioSource sfx_wave;
		  public Sprite[] BallAnim;
		    public Sprite[] StaticAnim;

	void Start () {
		StartCoroutine(Run());

		StartCoroutine(Ball_Anim());
		StartCoroutine(Static_Anim());
		
	}
	IEnumerator Run(){

		Ball.transform.DOScale(new Vector3(1, 1, 1), 0.3f)
            .SetEase(Ease.InOutBack);

			sfx_charge.Play();

			yield return new WaitForSeconds (0.8f);


			// A boss at negative x sends the ball to (-8, 7), on the boss's side; otherwise the
			// ball goes to (8, 7).
			if(GameObject.Find("/Boss5").transform.position.x < 0f){
				Ball.transform.DOMove(new Vector3(-8f, 7f, 0), 0.3f)
            .SetEase(Ease.Linear);
			}
			else{
				Ball.transform.DOMove(new Vector3(8f, 7f, 0), 0.3f)
            .SetEase(Ease.Linear);
			}



			   CameraFollow.ShakeForce = 2;
               CameraFollow.ShakeCamera = true;

			   yield return new WaitForSeconds (0.3f);

			   sfx_shock.Play();

			   yield return new WaitForSeconds (0.8f);

			   sfx_wave.Play();
			   CameraFollow.ShakeForce = 2;
               CameraFollow.ShakeCamera = true;
			   StartCoroutine(PopFires());
			   GamePad.SetVibration(PlayerIndex.One, 0.3f, 0.3f);

			   // The sweep goes to the far edge, x 13 or -13, over 0.6s, away from the corner
			   // picked above.
			   if(GameObject.Find("/Boss5").transform.position.x < 0f){
				Ball.transform.DOMoveX(13f, 0.6f)
            .SetEase(Ease.Linear);
			}
			else{
				Ball.transform.DOMoveX(-13, 0.6f)
            .SetEase(Ease.Linear);
			}
			yield return new WaitForSeconds (0.2f);

			 // Started 0.2s into the sweep so the lights dim while the ball is still crossing.
			 StartCoroutine(FadeAllLights());

			yield return new WaitForSeconds (0.6f);
			 GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
		Ball.transform.DOScale(new Vector3(0f, 0f, 0), 0.25f)
            .SetEase(Ease.InOutBack);
			 // The wait covers the 0.25s shrink before the object and its looping animations are
			 // destroyed.
			 yield return new WaitForSeconds (1.27f);
			 Destroy(gameObject);
		
	}

	  IEnumerator PopFires()
       {
           // i runs from 0 to 10, so 11 fires spawn about 0.0413s apart, roughly 0.45s in all.
           // Each one spawns at the ball's x at that moment, so they trail along the sweep at
           // height 8.
           for(int i = 0; i <= 10; i++)
           {
            Instantiate (Fire, new Vector2(Ball.transform.position.x, 8f), Quaternion.identity);
               
                yield return new WaitForSeconds(0.0413f);
               
               
                       
            }
       }

	   IEnumerator FadeAllLights(){

		   // Only the Ball intensity ends the loop, while Static drops twice as fast per step;
		   // from a Ball intensity of 1 this takes about ten physics steps.
		   while(Ball.GetComponent<UnityEngine.Rendering.Universal.Light2D>().intensity > 0f){

			     Ball.GetComponent<UnityEngine.Rendering.Universal.Light2D>().intensity -= 0.1f;
			     Static.GetComponent<UnityEngine.Rendering.Universal.Light2D>().intensity -= 0.2f;
		     yield return new WaitForFixedUpdate();
		   }
	   }

	    /// <summary>
	    /// Six sprites at 0.06s each make a 0.36s loop.
	    /// </summary>
	    IEnumerator Ball_Anim()
      {
        while(true)
        {
                Ball.GetComponent<SpriteRenderer>().sprite = BallAnim[0];

                yield return new WaitForSeconds(.06f);
            
            
            
                Ball.GetComponent<SpriteRenderer>().sprite = BallAnim[1];
                yield return new WaitForSeconds(.06f);
            

            
                Ball.GetComponent<SpriteRenderer>().sprite = BallAnim[2];

                yield return new WaitForSeconds(.06f);

                Ball.GetComponent<SpriteRenderer>().sprite = BallAnim[3];

                yield return new WaitForSeconds(.06f);
            

            
                Ball.GetComponent<SpriteRenderer>().sprite = BallAnim[4];
                yield return new WaitForSeconds(.06f);

                 Ball.GetComponent<SpriteRenderer>().sprite = BallAnim[5];
                yield return new WaitForSeconds(.06f);
            
        }
               
      }
	    /// <summary>
	    /// Five sprites at 0.07s each make a 0.35s loop.
	    /// </summary>
	    IEnumerator Static_Anim()
      {
        while(true)
        {
                Static.GetComponent<SpriteRenderer>().sprite = StaticAnim[0];

                yield return new WaitForSeconds(.07f);
            
            
            
                Static.GetComponent<SpriteRenderer>().sprite = StaticAnim[1];
                yield return new WaitForSeconds(.07f);
            

            
                Static.GetComponent<SpriteRenderer>().sprite = StaticAnim[2];

                yield return new WaitForSeconds(.07f);

                Static.GetComponent<SpriteRenderer>().sprite = StaticAnim[3];

                yield return new WaitForSeconds(.07f);
            

            
                Static.GetComponent<SpriteRenderer>().sprite = StaticAnim[4];
                yield return new WaitForSeconds(.07f);

                
            
        }
               
      }
}
