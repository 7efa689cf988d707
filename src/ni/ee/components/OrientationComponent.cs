/*
 * Holds an orientation both as a raw float and as an integer code. convertOrientation turns the
 * raw value into mySetOrientation, and setup then copies that into myOrientation, so the two are
 * called in that order. reset restores all three fields to their starting values.
 */
using UnityEngine;

namespace ni.ee.components {
    public class OrientationComponent : EntityComponent{
        public static int index = ComponentType.getFor(typeof(OrientationComponent)).getIndex();

        /// <summary>
        /// Starts at -1, which is negative and above -1.5, so converting it before it is set gives
        /// 7.
        /// </summary>
        public float myRealOrientation = -1;
        public int myOrientation = -1;
        public int mySetOrientation = 1;

        public void reset() {
            myRealOrientation = -1;
            myOrientation = -1;
            mySetOrientation = 1;
        }

        public void setup() {
            myOrientation = mySetOrientation;
        }

        public void convertOrientation() {
            mySetOrientation = _convertOrientation();
        }

        /// <summary>
        /// Worked cases: 1.0 gives 1, 2.0 gives 3, and -1.0 gives 7. The values 0, exactly 1.5,
        /// exactly -1.5 and anything at or below -1.5 all fall through and give 5.
        /// </summary>
        private int _convertOrientation()
        {
            if (myRealOrientation > 0 && myRealOrientation < 1.5f)
            {
                return 1;
            }

            if (myRealOrientation > 0 && myRealOrientation > 1.5f)
            {
                return 3;
            }

            if (myRealOrientation < 0 && myRealOrientation > -1.5f)
            {
                return 7;
            }

            return 5;
        }
    }
}
