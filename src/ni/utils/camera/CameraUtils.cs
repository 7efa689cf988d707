/*
 * Fits an orthographic camera to screens between 4:3 and 16:9, optionally stretching its
 * projection, and provides culling-mask layer helpers and world-space positions of the main
 * camera's screen corners.
 */
using UnityEngine;

namespace ni.utils.camera
{
    public static class CameraUtils
    {
        public static readonly float ASPECT_4_BY_3 = 4f / 3f;
        public static readonly float ASPECT_16_BY_9 = 16f / 9f;

        //размер нарисованной дорожки 4:3
        //его хватает, при вписывании его на канвас 16 на 9
        public static void adjustBetween_16x9_And_4x3(Camera camera, float halfHeight)
        {
            float deviceAspect = (float)Screen.width / (float)Screen.height;
            // Narrower than 4:3: the orthographic size grows so the 4:3 width still fits, e.g.
            // aspect 1.0 with halfHeight 5 gives 5 × 1.333 / 1 ≈ 6.67.
            if (deviceAspect < ASPECT_4_BY_3)
            {
                camera.orthographicSize = halfHeight * ASPECT_4_BY_3 / deviceAspect;
                if (SystemConstants.CameraStretch)
                {
                    // Scales the vertical projection by the same factor the size grew by.
                    stretch(camera, ASPECT_4_BY_3 / deviceAspect, 1f);
                }
            }
            else
            {
                camera.orthographicSize = halfHeight;
                if (SystemConstants.CameraStretch)
                {
                    if (deviceAspect > ASPECT_16_BY_9)
                    {
                        // Wider than 16:9: the horizontal scale grows by aspect / (16/9), e.g.
                        // aspect 2.0 gives 1.125.
                        stretch(camera, 1f, deviceAspect / ASPECT_16_BY_9);
                    }
                    else
                    {
                        // Between the two ratios the projection is only reset, undoing any earlier
                        // stretch.
                        stretch(camera, 1f, 1f);
                    }
                }

            }
        }

        private static void stretch(Camera camera, float height, float width)
        {
            // Resetting first makes the factors apply to the default projection, so repeated calls
            // don't compound.
            camera.ResetProjectionMatrix();
            Matrix4x4 m = camera.projectionMatrix;
            // m11 scales y and m00 scales x in clip space.
            m.m11 *= height; m.m00 *= width;
            camera.projectionMatrix = m;
        }

        public static void includeLayer(Camera camera, string layerName)
        {
            // NameToLayer returns -1 for an unknown name, and since C# masks shift counts to five
            // bits, 1 << -1 sets bit 31.
            includeLayer(camera, LayerMask.NameToLayer(layerName));
        }

        public static void includeLayer(Camera camera, int layer)
        {
            camera.cullingMask |= 1 << layer;
        }

        public static void excludeLayer(Camera camera, string layerName)
        {
            excludeLayer(camera, LayerMask.NameToLayer(layerName));
        }

        public static void excludeLayer(Camera camera, int layer)
        {
            camera.cullingMask &= ~(1 << layer);
        }

        public static void toggleLayer(Camera camera, string layerName)
        {
            toggleLayer(camera, LayerMask.NameToLayer(layerName));
        }

        public static void toggleLayer(Camera camera, int layer)
        {
            camera.cullingMask ^= 1 << layer;
        }

        public static Vector3 getLeftTopPoint()
        {
            // Camera.main must exist for these calls; the screen point is passed with z 0.
            return Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height));
        }

        public static Vector3 getLeftBottomPoint()
        {
            return Camera.main.ScreenToWorldPoint(new Vector3(0, 0));
        }

        public static Vector3 getRightTopPoint()
        {
            return Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
        }

        public static float getMinX()
        {
            // The left edge is clamped to no less than -9.6, and the right edge below to no more
            // than 9.6.
            return Mathf.Max(getLeftBottomPoint().x, -9.6f);
        }

        public static float getMaxX()
        {
            return Mathf.Min(getRightTopPoint().x, 9.6f);
        }
    }
}
