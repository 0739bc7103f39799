/*
 * Keeps the camera framing a set of tracked transforms. When a match is prepared, the target list
 * is rebuilt from the match's actors and any CameraFocus objects. The list then shrinks and grows
 * as actors die and respawn. Each frame, Update eases the camera toward the point
 * GetWantedPosition computes. That point is the centre of the targets' XY bounding box, clamped to
 * the world limits, with a Z chosen so the box fits the padded view. The code treats the camera's
 * Z as negative and passes -Z as the viewing distance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WeldeMex
{
    public class CameraController : MonoBehaviour
    {
        private static CameraController _instance;

        /// <summary>
        /// When true, GetWantedPosition draws the target bounds in red and the padded view
        /// rectangle in green each time it runs.
        /// </summary>
        public static bool VISUAL_DEBUG = false;

        /// <summary>
        /// Transforms the camera keeps in frame; AddTargetTransform keeps each one listed at most
        /// once.
        /// </summary>
        private List<Transform> targetTransforms = new List<Transform>();

        private Camera gameCamera;

        /// <summary>
        /// Carried between frames for SmoothDamp in Update, which reads and writes it as the
        /// camera's current speed.
        /// </summary>
        private Vector3 velocity;

        /// <summary>
        /// The wanted X stays within -xWorldLimit..xWorldLimit, and Y likewise with yWorldLimit;
        /// with 10, a target centre at x 14 gives 10.
        /// </summary>
        public int xWorldLimit = 10;

        public int yWorldLimit = 10;

        /// <summary>
        /// World units trimmed from each side of the visible rectangle before fitting, so targets
        /// end up that far inside the screen edges.
        /// </summary>
        public float xWorldPadding;

        public float yWorldPadding;

        /// <summary>
        /// Bounds on the camera's distance; GetWantedPosition clamps a distance d into minZ..maxZ
        /// and uses Z = -d.
        /// </summary>
        public int minZ = 5;

        public int maxZ = 50;

        public bool applyPosition = true;

        public bool applyZoom = true;

        /// <summary>
        /// matchX and matchY choose which target dimension drives the zoom; with neither set, Z
        /// stays where it is.
        /// </summary>
        public bool matchY = true;

        public bool matchX = true;

        /// <summary>
        /// Smooth time handed to SmoothDamp, roughly the seconds the camera takes to catch up with
        /// the wanted position.
        /// </summary>
        public float smoothRatio = 0.3f;

        public static CameraController I
        {
            get
            {
                return _instance;
            }
        }

        private void Awake()
        {
            _instance = this;
            // The camera on this same GameObject, used to project the screen corners into the
            // world.
            gameCamera = GetComponent<Camera>();
            // Expects the MatchController singleton to exist when this Awake runs; OnDestroy
            // removes the same handler.
            MonoSingleton<MatchController>.I.onPrepareMatch += HandlePrepareMatch;
        }

        private void OnDestroy()
        {
            MonoSingleton<MatchController>.I.onPrepareMatch -= HandlePrepareMatch;
        }

        public void HandlePrepareMatch()
        {
            // Starting from empty drops transforms left over from an earlier match.
            targetTransforms.Clear();
            foreach (ActorMover actor in MonoSingleton<MatchController>.I.actorsController.Actors)
            {
                AddTargetTransform(actor.transform);
                // A separate local for the closures, so each death and respawn handler refers to
                // its own actor.
                ActorMover mover = actor;
                // Dead actors leave the frame and return on respawn; AddTargetTransform's
                // duplicate check stops a respawn from listing an actor twice.
                actor.onDeath += delegate(ActorMover a)
                {
                    RemoveTargetTransform(mover.transform);
                };
                actor.onRespawn += delegate
                {
                    AddTargetTransform(mover.transform);
                };
            }
            // CameraFocus objects are added too, but no handler ever removes them.
            foreach (CameraFocus cameraFocus in FindObjectsOfType<CameraFocus>())
            {
                AddTargetTransform(cameraFocus.transform);
            }
            // Snaps straight to the framed position, so the match opens without the SmoothDamp
            // glide that Update applies afterwards.
            base.transform.position = GetWantedPosition();
        }

        public void AddTargetTransform(Transform targetTr)
        {
            // Null transforms and ones already listed are ignored.
            if (targetTr != null && !targetTransforms.Contains(targetTr))
            {
                targetTransforms.Add(targetTr);
            }
        }

        public void RemoveTargetTransform(Transform targetTr)
        {
            if (targetTr != null && targetTransforms.Contains(targetTr))
            {
                targetTransforms.Remove(targetTr);
            }
        }

        public void Update()
        {
            // With no targets, the camera holds still instead of fitting an empty box.
            if (targetTransforms.Count != 0)
            {
                Vector3 wantedPosition = GetWantedPosition();
                base.transform.position = Vector3.SmoothDamp(base.transform.position, wantedPosition, ref velocity, smoothRatio);
            }
        }

        private Vector3 GetWantedPosition()
        {
            // Starting at plus and minus infinity lets the first transform set both corners; later
            // transforms only widen the box.
            Vector2 targetMinBounds = new Vector2(float.PositiveInfinity, float.PositiveInfinity);
            Vector2 targetMaxBounds = new Vector2(float.NegativeInfinity, float.NegativeInfinity);
            targetTransforms.ForEach(delegate(Transform tr)
            {
                // Assigning to a Vector2 drops Z, so targets count only by their X and Y whatever
                // their depth.
                Vector2 position = tr.position;
                targetMinBounds.x = Mathf.Min(targetMinBounds.x, position.x);
                targetMinBounds.y = Mathf.Min(targetMinBounds.y, position.y);
                targetMaxBounds.x = Mathf.Max(targetMaxBounds.x, position.x);
                targetMaxBounds.y = Mathf.Max(targetMaxBounds.y, position.y);
            });
            // Example: targets at (-4, 0) and (6, 2) give bounds (-4, 0) to (6, 2) and a centre of
            // (1, 1).
            Vector2 targetCenter = (targetMaxBounds + targetMinBounds) / 2f;
            Vector2 targetBottomLeft = new Vector2(targetMinBounds.x, targetMinBounds.y);
            Vector2 targetTopRight = new Vector2(targetMaxBounds.x, targetMaxBounds.y);
            Vector2 targetTopLeft = new Vector2(targetMinBounds.x, targetMaxBounds.y);
            Vector2 targetBottomRight = new Vector2(targetMaxBounds.x, targetMinBounds.y);
            if (VISUAL_DEBUG)
            {
                Debug.DrawLine(targetBottomLeft, targetTopLeft, Color.red);
                Debug.DrawLine(targetTopLeft, targetTopRight, Color.red);
                Debug.DrawLine(targetTopRight, targetBottomRight, Color.red);
                Debug.DrawLine(targetBottomRight, targetBottomLeft, Color.red);
            }
            float currentZ = base.transform.position.z;
            Vector2 screenMin = new Vector2(0f, 0f);
            Vector2 screenMax = new Vector2(Screen.width, Screen.height);
            // Projecting the screen corners at distance -currentZ gives the world rectangle the
            // camera sees at that depth at its present zoom.
            Vector3 worldMin = gameCamera.ScreenToWorldPoint(new Vector3(screenMin.x, screenMin.y, -currentZ));
            Vector3 worldMax = gameCamera.ScreenToWorldPoint(new Vector3(screenMax.x, screenMax.y, -currentZ));
            // Padding moves both corners inward, so the fitted view keeps targets that far from
            // the edges.
            worldMin += new Vector3(xWorldPadding, yWorldPadding);
            worldMax -= new Vector3(xWorldPadding, yWorldPadding);
            Vector3 viewBottomLeft = worldMin;
            Vector2 viewTopRight = new Vector2(worldMax.x, worldMax.y);
            Vector2 viewTopLeft = new Vector2(worldMin.x, worldMax.y);
            Vector2 viewBottomRight = new Vector2(worldMax.x, worldMin.y);
            if (VISUAL_DEBUG)
            {
                Debug.DrawLine(viewBottomLeft, viewTopLeft, Color.green);
                Debug.DrawLine(viewTopLeft, viewTopRight, Color.green);
                Debug.DrawLine(viewTopRight, viewBottomRight, Color.green);
                Debug.DrawLine(viewBottomRight, viewBottomLeft, Color.green);
            }
            Vector2 targetSize = targetMaxBounds - targetMinBounds;
            Vector3 viewSize = worldMax - worldMin;
            // Visible size grows in proportion to distance, so scaling currentZ by target size
            // over view size gives the Z at which the box exactly fills the padded view. Example:
            // currentZ -20, view height 10 and target height 5 give zForHeight -10.
            float zForHeight = currentZ / viewSize.y * targetSize.y;
            float zForWidth = currentZ / viewSize.x * targetSize.x;
            float matchedZ = currentZ;
            // Both candidates are negative, so Mathf.Min takes the farther one, which fits both
            // width and height. With one flag set, that dimension alone decides.
            matchedZ = ((matchX && matchY) ? Mathf.Min(zForWidth, zForHeight) : ((!matchX) ? ((!matchY) ? currentZ : zForHeight) : zForWidth));
            // The clamp works on the positive distance and the result is negated back. Example: a
            // single target has size 0, so matchedZ 0 becomes -minZ, which is -5 with the
            // defaults; a matchedZ of -80 becomes -50.
            float clampedZ = 0f - Mathf.Clamp(0f - matchedZ, minZ, maxZ);
            float wantedZ = (applyZoom ? clampedZ : currentZ);
            // With applyPosition off, the camera keeps its current X and Y and only zooms.
            float wantedX = (applyPosition ? Mathf.Clamp(targetCenter.x, -xWorldLimit, xWorldLimit) : base.transform.position.x);
            float wantedY = (applyPosition ? Mathf.Clamp(targetCenter.y, -yWorldLimit, yWorldLimit) : base.transform.position.y);
            return new Vector3(wantedX, wantedY, wantedZ);
        }
    }
}
