/*
 * Makes a tutorial figure pulse by stepping a grey _TintColor up and down on four renderers that
 * share one material copy. StartFlashing and EndFlashing act only when the state actually changes,
 * and both reset the tint to black. Update then steps the level every increaseGapTimecount
 * seconds.
 */
using UnityEngine;
using UnityEngine.Networking;
using DraroNor.Core;

namespace DraroNor
{
    public class TFlashMan : MonoBehaviour
    {
        /// <summary>
        /// This is the peak brightness on a 0–255 scale. Start converts it to cMax, e.g. 51 gives
        /// 0.2.
        /// </summary>
        public int cMaxInt;
        float cMax;
        Color c;
        /// <summary>
        /// This is the amount added to or taken from each colour channel per step.
        /// </summary>
        public float increaseGap;
        /// <summary>
        /// This is the number of seconds between steps, compared against timer.
        /// </summary>
        public float increaseGapTimecount = 0f;

        private bool isFlashing = false;
        private bool gotoLighter;

        private float timer = 0f;

        public MeshRenderer mrHead;
        public MeshRenderer mrBd;
        public MeshRenderer mrStick;
        public MeshRenderer mrStub;

        // Use this for initialization
        void Start()
        {
            // A new copy of the head's shared material is made, and the same copy is assigned to
            // all four renderers, so one tint change affects them all and leaves the shared asset
            // alone.
            Material m = new Material(mrHead.sharedMaterial);


            mrHead.material = m;
            mrBd.material = m;
            mrStick.material = m;
            mrStub.material = m;

            cMax = cMaxInt / 255f;

            c = new Color(0, 0, 0, 1);
        }

        public void StartFlashing()
        {
            if(!this.isFlashing)
            {
                this.isFlashing=true;
                this.gotoLighter = true;
                this.timer = 0f;

                this.RevertColor();
            }
        }

        public void EndFlashing()
        {
            if (this.isFlashing)
            {
                this.isFlashing = false;
                this.gotoLighter = false;
                this.timer = 0f;
                
                this.RevertColor();
            }
        }

        private void RevertColor()
        {
            this.c.a = 1f;
            this.c.r =0f;
            this.c.b =0f;
            this.c.g =0f;

            // All four renderers are set, in the same order that SetColor uses.
            this.mrHead.material.SetColor("_TintColor", this.c);
            this.mrBd.material.SetColor("_TintColor", this.c);
            this.mrStick.material.SetColor("_TintColor", this.c);
            this.mrStub.material.SetColor("_TintColor", this.c);
        }

        /// <summary>
        /// Writes the same value to r, g and b, giving a grey tint. The red channel is then read
        /// back in Update as the current level.
        /// </summary>
        private void SetColor(float n)
        {
            this.c.a = 1f;
            this.c.r =n;
            this.c.g =n;
            this.c.b =n;

            this.mrHead.material.SetColor("_TintColor", this.c);
            this.mrBd.material.SetColor("_TintColor", this.c);
            this.mrStick.material.SetColor("_TintColor", this.c);
            this.mrStub.material.SetColor("_TintColor", this.c);
        }

        void Update()
        {
            if(!this.isFlashing)
            {return;}
            
            this.timer += Time.deltaTime ; 
            // Nothing changes until enough time has built up. The timer then restarts from 0, so
            // any extra time beyond the gap is dropped.
            if(this.timer<this.increaseGapTimecount)
            {return;}
            this.timer=0;
            
            if(this.gotoLighter)
            {
                // Rises until it is clamped at cMax, then falls until it is clamped at 0, then
                // rises again. For example, with cMax 0.2 and a gap of 0.1, the level goes 0.1,
                // 0.2, 0.1, 0, 0.1 and so on.
                float pl = this.c.r+this.increaseGap;
                if( pl >= this.cMax)
                {
                    pl = this.cMax;
                    this.gotoLighter=false;
                }

                this.SetColor(pl);
            }
            else
            {
                float pl = this.c.r-this.increaseGap;
                if( pl <= 0)
                {
                    pl = 0;
                    this.gotoLighter=true;
                }

                this.SetColor(pl);
            }
        }
    }
}
