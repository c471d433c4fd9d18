/*
 * Shows one of eight face objects for a character, picked by hit-point tier and by whether a short
 * hit flash is running. OnHpChanged picks the resting face and hit face for the current tier.
 * OnHit starts a 0.28 second flash on the hit face, and FixedUpdate counts it down, then swaps
 * back to the resting face. InitFace must run before OnHit, since OnHit uses currentOnHit, which
 * stays null until InitFace or OnHpChanged sets it.
 */
using UnityEngine;

namespace DraroNor.Core.Character
{
    public class MixedEmojis : MonoBehaviour
    {
        public GameObject normalFace;
        public GameObject normalOnHit;

        public GameObject littleHurt;
        public GameObject littleOnHit;
        public GameObject midHurt;
        public GameObject midOnHit;
        public GameObject dyingFace;
        public GameObject dyingOnhit;

        GameObject currentFace;
        GameObject currentOnHit;

        /// <summary>
        /// Seconds left in the hit flash: above zero the hit face shows, at or below zero the
        /// resting face shows.
        /// </summary>
        float onHitTimeCount = 0;

        ////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////  API  ////////////////////////////////////////////////////
        ////////////////////////////////////////////////////////////////////////////////////////////////////

        public void InitFace()
        {
            CloseAllFace();
            onHitTimeCount = 0;
            currentFace = normalFace;
            currentOnHit = normalOnHit;
            normalFace.SetActive(true);
        }

        void CloseAllFace()
        {
            normalFace.SetActive(false);
            normalOnHit.SetActive(false);
            littleHurt.SetActive(false);
            littleOnHit.SetActive(false);
            midHurt.SetActive(false);
            midOnHit.SetActive(false);
            dyingOnhit.SetActive(false);
            dyingFace.SetActive(false);
        }

        public void OnHit()
        {
            // A new hit restarts the flash at 0.28 s rather than adding to the time left.
            onHitTimeCount = 0.28f;

            CloseAllFace();
            currentOnHit.SetActive(true);
            currentFace.SetActive(false);
        }
        public void OnHpChanged(int hp)
        {
            // Lower bounds are inclusive: 780 stays normal, 600 gives the little-hurt pair, and
            // 299 or any negative value gives the dying pair.
            if (hp >= 780)
            {
                currentFace = normalFace;
                currentOnHit = normalOnHit;
            }
            else if (hp >= 550)
            {
                currentFace = littleHurt;
                currentOnHit = littleOnHit;
            }
            else if (hp >= 300)
            {
                currentFace = midHurt;
                currentOnHit = midOnHit;
            }
            else
            {
                currentFace = dyingFace;
                currentOnHit = dyingOnhit;
            }

            CloseAllFace();
            // A tier change during a flash keeps the flash going, now on the new tier's hit face.
            if (onHitTimeCount > 0)
            {
                currentOnHit.SetActive(true);
            }
            else
            {
                currentFace.SetActive(true);
            }
        }

        void FixedUpdate()
        {
            if (onHitTimeCount > 0)
            {
                // At a 0.02 s fixed step the flash lasts about 14 steps. The step that drops the
                // count to zero or below restores the resting face, and the block is skipped after
                // that.
                onHitTimeCount -= Time.fixedDeltaTime;
                CloseAllFace();
                if (onHitTimeCount > 0)
                {
                    currentOnHit.SetActive(true);
                }
                else{
                    currentFace.SetActive(true);
                }
            }
        }

    }
}
