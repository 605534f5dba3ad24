// Stand-in for the Unity engine's Camera: nothing is drawn, but the camera keeps its settings and
// maps between world, screen and viewport points as a perspective camera would.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> s_All = new List<Camera>();

        public Camera() { s_All.Add(this); }

        public float fieldOfView { get; set; } = 60f;
        public RenderTexture targetTexture { get; set; }

        // The first enabled camera tagged MainCamera on an active object.
        public static Camera main
        {
            get
            {
                s_All.RemoveAll(c => c == null);
                foreach (Camera c in s_All)
                    if (c.enabled && !c.gameObject.m_Asset && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera")
                        return c;
                return null;
            }
        }

        public static Camera mainCamera { get { return main; } }

        /// <summary>
        /// This is always the whole screen or target texture; Unity scales it by the camera's
        /// normalized viewport rect, which this stub lacks.
        /// </summary>
        public Rect pixelRect
        {
            get
            {
                if (targetTexture != null) return new Rect(0f, 0f, targetTexture.width, targetTexture.height);
                return new Rect(0f, 0f, Screen.width, Screen.height);
            }
        }

        float Aspect { get { Rect r = pixelRect; return r.height > 0f ? r.width / r.height : 1f; } }

        // Half the view's height at that distance.
        float HalfHeight(float depth)
        {
            return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth;
        }

        Vector3 WorldToViewport(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hh = HalfHeight(local.z);
            if (hh == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(0.5f + local.x / (hh * Aspect) * 0.5f, 0.5f + local.y / hh * 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hh = HalfHeight(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * hh * Aspect, (position.y - 0.5f) * 2f * hh, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewport(position);
            Rect r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewport(position));
        }

        Vector3 ScreenToViewport(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.width > 0f ? (position.x - r.x) / r.width : 0.5f,
                               r.height > 0f ? (position.y - r.y) / r.height : 0.5f, position.z);
        }

        /// <summary>
        /// The ray starts at the camera's position; Unity's starts on the near clipping plane.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 v = ScreenToViewport(position);
            Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }
    }
}
