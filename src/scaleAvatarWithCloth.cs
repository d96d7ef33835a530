/*
 * On each mouse-wheel step, adds the vertical wheel delta to a running uniform scale; a positive
 * total is applied, then a copy of this object is spawned and the original destroyed.
 */
using UnityEngine;

public class scaleAvatarWithCloth : MonoBehaviour {
        private float newscale;
        private bool changeMark;
        // Use this for initialization
        void Start()
        {
            newscale = this.transform.localScale.x;
        }

        // Update is called once per frame
        void Update()
        {
            updateWithMouseScroll();
        }

        void updateWithMouseScroll()
        {
            if (Input.mouseScrollDelta.y != 0)
            {
                Debug.Log(Input.mouseScrollDelta.y);
                newscale = newscale + Input.mouseScrollDelta.y;
                // A zero or negative total is not applied but is kept, so later scrolls build on
                // it: from 1, scrolling -2 then +3 gives 2.
                if (newscale > 0)
                {
                    this.transform.localScale = new Vector3(newscale, newscale, newscale);
                    Instantiate(this.gameObject);
                    Destroy(this.gameObject);
                }
            }
        }
    }
