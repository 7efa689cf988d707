/*
 * Builds tween effects that scale, rotate or fade an object relative to the scale it has when the
 * effect is created. Each method captures the starting local x/y scale and returns an ITween made
 * of one or more chained Tweens, each taking a duration, start value, end value, ease and
 * callback. Callbacks write the interpolated value into the object and skip the write once the
 * captured reference is null. Scale effects force z scale to 1, and none of these methods adds the
 * tween to the tween engine.
 */
using ni;
using ni.tween;
using ni.game.based;
using ni.tween.ease;
using UnityEngine;

namespace helpers
{
    public static class CityBuilderTweenEffects
    {
        /// <summary>
        /// The ref parameter is copied into a local because C# lambdas cannot capture ref
        /// parameters.
        /// </summary>
        public static ITween compassJumpEffect(ref GameObject gameObject)
        {
            GameObject go = gameObject;
            var scaleX0 = gameObject.transform.localScale.x;
            var scaleY0 = gameObject.transform.localScale.y;
            // Scales from 1 to 1.5 times the captured size over 1 s with an elastic ease, and does
            // not return to the original size.
            return new TweenChain().chain(
                new Tween(1.0f, 1.5f, 1.0f, EaseElastic.easeInOut(1.2f, 0.5f),
                    value =>
                    {
                        if (go != null)
                        {
                            var scale = (float) value;
                            go.transform.localScale = new Vector3(scaleX0 * scale, scaleY0 * scale, 1.0f);
                        }
                    }));
        }
        
        /// <summary>
        /// The first 75% of the duration scales 0.6 to 1.2 with exponential ease-out, and the last
        /// 25% settles back to 1; the default 0.8 s splits into 0.6 s and 0.2 s.
        /// </summary>
        public static ITween jumpRotateEffect(ref GameObject gameObject, float durationInSeconds = 0.8f)
        {
            GameObject go = gameObject;
            var scaleX0 = gameObject.transform.localScale.x;
            var scaleY0 = gameObject.transform.localScale.y;
            var rotation0 = go.transform.localRotation.eulerAngles;

            return new TweenChain(new Tween(durationInSeconds * 0.75f, 0.6f, 1.2f, EaseExponential.easeOut,
                    value =>
                    {
                        if (go != null)
                        {
                            var scale = (float) value;
                            go.transform.localScale = new Vector3(scaleX0 * scale, scaleY0 * scale, 1.0f);
                            // Z rotation is scale × 720 degrees and replaces the original z angle:
                            // it runs 432° to 864°, then ends at 720°, which looks the same as 0°.
                            go.transform.localRotation = Quaternion.Euler(rotation0.x, rotation0.y, scale * 720);
                        }
                    }),
                new Tween(durationInSeconds * 0.25f, 1.2f, 1f, EaseLinear.easeNone,
                    value =>
                    {
                        if (go != null)
                        {
                            var scale = (float) value;
                            go.transform.localScale = new Vector3(scaleX0 * scale, scaleY0 * scale, 1.0f);
                            go.transform.localRotation = Quaternion.Euler(rotation0.x, rotation0.y, scale * 720);
                        }
                    })
            );
        }

        /// <summary>
        /// Over 5 s the object scales from 1 to 3 while its alpha falls linearly from 1 to 0.
        /// </summary>
        public static ITween zoomAndDisappearingEffect(ref DisplayObject displayObject)
        {
            DisplayObject disObj = displayObject;
            var scaleX0 = displayObject.transform.localScale.x;
            var scaleY0 = displayObject.transform.localScale.y;

            float startValue = 1.0f;
            float finishValue = 3.0f;

            return new TweenChain(
                new Tween(5.0f, startValue, finishValue, EaseLinear.easeNone,
                    value =>
                    {
                        if (disObj != null)
                        {
                            var scale = (float) value;
                            disObj.transform.localScale = new Vector3(scaleX0 * scale, scaleY0 * scale, 1.0f);
                            // Alpha is the fraction of the scale range still left: at scale 2, 1 −
                            // (2 − 1)/(3 − 1) = 0.5.
                            disObj.setAlpha((1.0f - (((float) value - startValue) / (finishValue - startValue))));
                        }
                    })
            );
        }
        
        /// <summary>
        /// Snaps to 0.6 in 0.01 s, grows with ease-out to 1.06 over 0.5 s, then settles to 1.0 over
        /// 0.1 s, giving a pop-in with a slight overshoot.
        /// </summary>
        public static ITween zoomEffect(ref GameObject gameObject)
        {
            GameObject go = gameObject;
            var scaleX0 = gameObject.transform.localScale.x;
            var scaleY0 = gameObject.transform.localScale.y;

            return new TweenChain(
                new Tween(0.01f, 1.0f, 0.6f, EaseLinear.easeNone,
                    value =>
                    {
                        if (go != null)
                        {
                            float scale = (float) value;
                            go.transform.localScale = new Vector3(scaleX0 * scale, scaleY0 * scale, 1.0f);
                        }
                    }),
                new Tween(0.5f, 0.6f, 1.06f, EaseExponential.easeOut,
                    value =>
                    {
                        if (go != null)
                        {
                            float scale = (float) value;
                            go.transform.localScale = new Vector3(scaleX0 * scale, scaleY0 * scale, 1.0f);
                        }
                    }),
                new Tween(0.1f, 1.06f, 1.0f, EaseLinear.easeNone,
                    value =>
                    {
                        if (go != null)
                        {
                            float scale = (float) value;
                            go.transform.localScale = new Vector3(scaleX0 * scale, scaleY0 * scale, 1.0f);
                        }
                    })
                );
        }

        /// <summary>
        /// Like zoomEffect without the snap step: it scales from 0.6 up to 1.2 over 0.5 s, then
        /// back to 1.0 over 0.1 s.
        /// </summary>
        public static ITween resourceProducedEffect(ref GameObject gameObject)
        {
            GameObject go = gameObject;
            var scaleX0 = gameObject.transform.localScale.x;
            var scaleY0 = gameObject.transform.localScale.y;

            return new TweenChain(
                new Tween(0.5f, 0.6f, 1.2f, EaseExponential.easeOut,
                    value =>
                    {
                        if (go != null)
                        {
                            float scale = (float) value;
                            go.transform.localScale = new Vector3(scaleX0 * scale, scaleY0 * scale, 1.0f);
                        }
                    }),
                new Tween(0.1f, 1.2f, 1.0f, EaseLinear.easeNone,
                    value =>
                    {
                        if (go != null)
                        {
                            float scale = (float) value;
                            go.transform.localScale = new Vector3(scaleX0 * scale, scaleY0 * scale, 1.0f);
                        }
                    })
            );
        }

        /// <summary>
        /// Alpha rises 0 to 1 with ease-out in half a cycle, then falls 1 to 0 linearly; with the
        /// default 1 s each half takes 0.5 s, and the chain is marked repeatable.
        /// </summary>
        public static ITween blinkingEffect(ref DisplayObject displayObject, float cycleDurationInSeconds = 1)
        {
            DisplayObject disObj = displayObject;
            return new TweenChain(
                new Tween(cycleDurationInSeconds / 2f, 0f, 1f, EaseExponential.easeOut,
                    value =>
                    {
                        if (disObj != null) {disObj.setAlpha((float)value);};
                    }),
                new Tween(cycleDurationInSeconds / 2f, 1f, 0f, EaseLinear.easeNone,
                    value =>
                    {
                        if (disObj != null) {disObj.setAlpha((float)value);};
                    })
            ).repeatable(true);
        }
    }
}
