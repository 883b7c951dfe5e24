/*
 * Jitters the main camera around the position it had at Start. shakeCamera sets a strength and a
 * duration, and Update offsets x and y randomly each frame until the duration runs out, then puts
 * the camera back.
 */
using Singletons;
using UnityEngine;
using UnityEngine.UI;

public class CameraShake : MonoBehaviour
{
   Vector3 OriginalPosition;
   private float shakeDuration;
   private float maxShakeOffset;

   void Start()
   {
      OriginalPosition = Camera.main.transform.position;
   }

   void Update()
   {
      if (shakeDuration > 0)
      {
         Vector3 NewPosition = Vector3.zero;
         // Each axis gets an offset in [-max/2, max/2], and z is left as it was. For
         // shakeCamera(0.4, 0.7) that is up to 0.2 units either way for about 0.7 seconds.
         NewPosition.x = Random.Range(maxShakeOffset / -2, maxShakeOffset / 2);
         NewPosition.y = Random.Range(maxShakeOffset / -2, maxShakeOffset / 2);
         Camera.main.transform.position = OriginalPosition + NewPosition;
         shakeDuration -= Time.deltaTime;
      }
      else
      {
         shakeDuration = 0;
         Camera.main.transform.position = OriginalPosition;
      }
   }

   public void shakeCamera(float shakeOffset, float Duration)
   {
      shakeDuration = Duration;
      maxShakeOffset = shakeOffset;
   }
   

}
