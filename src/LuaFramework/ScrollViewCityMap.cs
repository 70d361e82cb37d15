/*
 * Extends ScrollRect for a zoomable map: a two-finger pinch zooms around the midpoint between the
 * fingers, a timed ease pulls the scale back into a preferred range, the content is held inside
 * fixed position bounds, and a move can bring a content-space point to a screen point. Each frame,
 * Update runs the pinch, then UpdateAutoScale, then UpdateMove. Every scale change goes through
 * HandleScale, which keeps the content point under a given screen position in place and then calls
 * CheckOutOfBoundary. The screen/content conversions need the camera that Init finds; until then
 * Update does nothing and the conversions return zero. Only single-finger drags reach the base
 * ScrollRect, so a pinch is not also a pan.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;


namespace LuaFramework
{
    public class ScrollViewCityMap : ScrollRect
    {
        /// <summary>
        /// When false, CheckOutOfBoundary leaves the content position unclamped.
        /// </summary>
        public  bool bCheckOut = true;
        /// <summary>
        /// Static, so it is shared by every instance: the pointer id of the last single-finger drag
        /// step. OnEndDrag ends the base drag only for this pointer.
        /// </summary>
        private static int curPointId = -1;
        /// <summary>
        /// Hard limits that HandleScale clamps every scale to.
        /// </summary>
        public float _maxScale = 1.5f;
        public float _minScale = 0.7f;
        /// <summary>
        /// SetAutoScale eases a scale above _autoScaleUpper down to it, or a scale below
        /// _autoScaleLower up to it, over _autoScaleTime seconds.
        /// </summary>
        public float _autoScaleUpper = 1.3f;
        public float _autoScaleLower = 0.9f;
        public float _autoScaleTime = 0.8f;
        private Camera _camera = null;
        /// <summary>
        /// Set when SetAutoScale starts easing up from below _autoScaleLower. While it is set, a
        /// zoom to _minScale or below runs the Lua callback in HandleScale instead of scaling.
        /// </summary>
        private bool _bHasScaledToMin = false;
        /// <summary>
        /// Screen point that the auto-scale keeps fixed; every HandleScale call overwrites it.
        /// </summary>
        private Vector2 _autoScaleCenterPoint = Vector2.zero;
        /// <summary>
        /// Auto-scale motion terms. A nonzero _autoScaleAccSpd is what marks an auto-scale as
        /// running.
        /// </summary>
        private float _autoScaleInitSpd = 0.0f;
        private float _autoScaleAccSpd = 0.0f;
        private float _autoScaleInitValue = 0.0f;
        private float _autoScaleAccumulatedTime = 0.0f;
        private GameObject effectui;
        private bool _bWildHasUnlocked = false;
        /// <summary>
        /// Finger distance from the previous two-touch frame, the denominator of the pinch ratio.
        /// </summary>
        private float _preDistance = 0.0f;
        private float _zoomOutFullTwoPointDistance = 0.0f;

        PanelManager panelmanager;
        protected override void Start()
        {
            Init();
        }

        /// <summary>
        /// Finds the camera once; later calls return early. Needs a GUIRoot object with a
        /// Canvas/GuiCamera child that has a Camera.
        /// </summary>
        public void Init()
        {
            if (_camera != null)
            {
                return;
            }
            _camera = GameObject.Find("GUIRoot").transform.FindChild("Canvas/GuiCamera").GetComponent<Camera>();
        }


        /// <summary>
        /// True once the base ScrollRect has had a begin-drag for the current single-finger drag.
        /// </summary>
        bool _bIsDragBegin = false;
        public override void OnBeginDrag(PointerEventData eventData)
        {
            StopMovement();
            curPointId = -1;
            // With two or more touches no base drag starts, so the pinch in Update is not also
            // applied as a pan.
            if (Input.touchCount > 1)
            {
                _bIsDragBegin = false;
                return;
            }
            StopAutoScale();
            base.OnBeginDrag(eventData);
            _bIsDragBegin = true;
        }


        public override void OnDrag(PointerEventData eventData)
        {
            if (Input.touchCount > 1)
            {
                curPointId = -1;
                _bIsDragBegin = false;
                return;
            }
            // When touches drop back to one in the middle of a gesture, the first drag event
            // begins a base drag and does not move, so the content does not jump by the delta
            // gathered during the pinch.
            if (_bIsDragBegin == false)
            {
                StopAutoScale();
                StopMovement();
                base.OnBeginDrag(eventData);
                _bIsDragBegin = true;
                return;
            }
            base.OnDrag(eventData);
            curPointId = eventData.pointerId;
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            _bIsDragBegin = false;
            // The base drag is ended only for the finger that last dragged, and only once a single
            // touch is left.
            if (Input.touchCount > 1 || curPointId != eventData.pointerId)
            {
                return;
            }
            base.OnEndDrag(eventData);
        }
        private void Update()
        {
            if (_camera == null)
            {
                return;
            }

            // Any multi-touch cancels a running auto-scale.
            if (Input.touchCount > 1)
            {
                StopAutoScale();
            }
            if (Input.touchCount == 2)
            {
                Touch t0 = Input.GetTouch(0);
                Touch t1 = Input.GetTouch(1);
                Vector2 p0 = t0.position;
                Vector2 p1 = t1.position;
                float curDistance = Vector2.Distance(p0, p1);
                // When a finger has just landed, only the baseline distance is recorded and no
                // zoom is applied this frame.
                if (t0.phase == TouchPhase.Began || t1.phase == TouchPhase.Began)
                {
                    _preDistance = curDistance;
                    StopMovement();
                }
                else if (t0.phase == TouchPhase.Moved || t1.phase == TouchPhase.Moved)
                {
                    //以原图大小计算距离差
                    float scale = curDistance * content.localScale.x / _preDistance;
                    // The target scale is the current scale times the change in finger distance.
                    // Fingers moving from 200 to 220 px apart at scale 1.0 give 1.1, anchored at
                    // their midpoint.
                    HandleScale(scale, (p0 + p1) / 2);
                }
                // The baseline is renewed every two-touch frame, so each ratio covers one frame
                // only.
                _preDistance = curDistance;
            }
            UpdateAutoScale(Time.deltaTime);
            UpdateMove();
        }

        public float getScale()
        {
            return content.localScale.x;
        }

        /// <summary>
        /// Zooms the content while keeping the content point under midPoint at the same screen
        /// position.
        /// </summary>
        public void HandleScale(float scale, Vector2 midPoint)
        {
            {
                RectTransform t = content;
                // A zoom at or below _minScale after an ease up from the minimum clears the flag,
                // stops inertia and calls the Lua handler, then returns without scaling.
                if (_bHasScaledToMin && scale <= _minScale)
                {
                    if (!_bWildHasUnlocked)
                    {
                        _bWildHasUnlocked = true;
                    }
                    if (_bWildHasUnlocked)
                    {
                        _bHasScaledToMin = false;
                        StopMovement();
                        Util.CallMethod("panel_bottom_group", "OnClickWildButtonCallBack");
                        return;
                    }
                }
                // For example, 1.8 becomes 1.5. A scale equal to the current one returns early,
                // with no re-anchoring and no bounds check.
                scale = Mathf.Clamp(scale, _minScale, _maxScale);
                if (scale == t.localScale.x)
                {
                    return;
                }
                // Any scale above _autoScaleLower clears the min flag.
                if (scale > _autoScaleLower)
                {
                    _bHasScaledToMin = false;
                }
                _autoScaleCenterPoint = midPoint;
                // Finds the content point under midPoint before and after rescaling and shifts the
                // content by the difference times the scale. A drift of (2,0) content units at
                // scale 1.5 moves the content by (3,0).
                Vector2 original = ConvertScreenToTilePoint(midPoint);
                t.localScale = new Vector3(scale, scale, t.localScale.z);
                Vector2 revised = ConvertScreenToTilePoint(midPoint);
                Vector2 realDelta = (revised - original) * scale;
                t.localPosition = t.localPosition + new Vector3(realDelta.x, realDelta.y, 0);
                CheckOutOfBoundary();
            }
        }

        /// <summary>
        /// Clearing _autoScaleAccSpd alone is enough to make UpdateAutoScale idle.
        /// </summary>
        public void ResetData()
        {
            _bHasScaledToMin = false;
            _autoScaleAccSpd = 0;
        }

        /// <summary>
        /// Sets the motion so that scale = init + v0·t + ½·a·t², with v0 = 2d/T and a = 2d/T². From
        /// 1.5 with Upper 1.3 and T 0.8: v0 = -0.5 and a = -0.625, so at t = 0.4 the formula gives
        /// 1.25, which UpdateAutoScale clamps to 1.3. A scale already inside the range starts
        /// nothing.
        /// </summary>
        private void SetAutoScale()
        {
            _bHasScaledToMin = false;
            float currentScale = content.localScale.x;
            if (currentScale > _autoScaleUpper)
            {
                _autoScaleInitSpd = 2.0f * (_autoScaleUpper - currentScale) / _autoScaleTime;
                _autoScaleAccSpd = 2.0f * (_autoScaleUpper - currentScale) / (_autoScaleTime * _autoScaleTime);
                _autoScaleInitValue = currentScale;
                _autoScaleAccumulatedTime = 0.0f;
            }
            else if (currentScale < _autoScaleLower)
            {
                _bHasScaledToMin = true;
                _autoScaleInitSpd = 2.0f * (_autoScaleLower - currentScale) / _autoScaleTime;
                _autoScaleAccSpd = 2.0f * (_autoScaleLower - currentScale) / (_autoScaleTime * _autoScaleTime);
                _autoScaleInitValue = currentScale;
                _autoScaleAccumulatedTime = 0.0f;
            }
        }

        /// <summary>
        /// Resets the motion only while an auto-scale is running.
        /// </summary>
        private void StopAutoScale()
        {
            if (_autoScaleAccSpd != 0)
            {
                _autoScaleInitSpd = 0;
                _autoScaleAccSpd = 0;
                _autoScaleAccumulatedTime = 0;
                _autoScaleInitValue = 0;
            }
        }

        private void UpdateAutoScale(float dt)
        {
            if (_autoScaleAccSpd == 0)
            {
                return;
            } 
            float curScale = content.localScale.x;
            // Steps only while the scale is still outside the range and time remains. Reaching the
            // bound or running out of time ends the auto-scale.
            if ((curScale > _autoScaleUpper ||
                curScale < _autoScaleLower) &&
                _autoScaleAccumulatedTime < _autoScaleTime)
            {
                _autoScaleAccumulatedTime = Mathf.Min(_autoScaleAccumulatedTime + dt, _autoScaleTime);
                float scale = _autoScaleInitSpd * _autoScaleAccumulatedTime + 0.5f * _autoScaleAccSpd * _autoScaleAccumulatedTime * _autoScaleAccumulatedTime;
                scale += _autoScaleInitValue;
                // These clamps stop the ease from passing the bound it is heading for.
                if (curScale > _autoScaleUpper)
                {
                    scale = Mathf.Max(scale, _autoScaleUpper);
                }
                if (curScale < _autoScaleLower)
                {
                    scale = Mathf.Min(scale, _autoScaleLower);
                }
                HandleScale(scale, _autoScaleCenterPoint);
            }
            else
            {
                StopAutoScale();
            }
        }

        /// <summary>
        /// Clamps anchoredPosition x to [rightBound, leftBound] and y to [downBound, upBound], with
        /// the far bounds scaled by the content size. For width 2000 at scale 1, rightBound = -2000
        /// + 360 = -1640. Always returns true.
        /// </summary>
        private bool CheckOutOfBoundary()
        {
            if (this.bCheckOut)
            {
                RectTransform contentRect = content;
                float leftBound = -360f;
                float rightBound = -contentRect.rect.width * contentRect.localScale.x + 360f;
                float upBound = contentRect.rect.height * contentRect.localScale.x - 640f;
                float downBound = 640f;
                Vector3 curPos = contentRect.anchoredPosition;
                if (curPos.x > leftBound)
                {
                    curPos.x = leftBound;
                }
                else if (curPos.x < rightBound)
                {
                    curPos.x = rightBound;
                }

                if (curPos.y > upBound)
                {
                    curPos.y = upBound;
                }
                else if (curPos.y < downBound)
                {
                    curPos.y = downBound;
                }
                contentRect.anchoredPosition = curPos;
            }
            return true;
        }

        /// <summary>
        /// </summary>
        /// <param name="scale">缩放的比率 0 不缩放 非0 缩放到的大小</param>
        public void MoveTileToScreenPoint(Vector2 screenPoint, Vector2 tilePoint, float deltaTime = 0, float scale = 0)
        {
            // Does nothing until Init has found the camera.
            if (_camera == null)
            {
                return;
            }
            // Stops ScrollRect inertia and cancels any timed move by zeroing _moveDeltaTime.
            StopMovement();
            _moveDeltaTime = 0;
            if (deltaTime == 0)
            {
                // Moving by (point now under screenPoint − tilePoint) × scale brings tilePoint
                // under screenPoint. HandleScale then rescales around that point and does its own
                // bounds check.
                Vector2 delta = (ConvertScreenToTilePoint(screenPoint) - tilePoint) * content.localScale.x;
                content.anchoredPosition = content.anchoredPosition + delta;
                if (scale != 0)
                {
                    HandleScale(scale, screenPoint);
                }
                else
                {
                    CheckOutOfBoundary();
                }
            }
            else
            {
                // Timed move: records where tilePoint is on screen now. UpdateMove walks that
                // point to screenPoint over deltaTime seconds.
                _moveDeltaTime = deltaTime;
                _moveDestScreenPoint = screenPoint;
                _moveSrcScreenPoint = ConvertTileToScreenPoint(tilePoint);
                _moveScale = scale;
                _moveTilePoint = tilePoint;
            }
        }

        /// <summary>
        /// Casts a camera ray through the screen point onto the content's XY plane and returns the
        /// hit in content space.
        /// </summary>
        public Vector2 ConvertScreenToTilePoint(Vector2 screenPoint)
        {
            if(_camera == null)
            {
                Debuger.LogWarning("ScrollView4Map ConvertScreenToTilePoint Error: _camera is null.");
                return Vector2.zero;
            }
            return TMXLayer.RayCrossWithPlaneXY(_camera.ScreenPointToRay(screenPoint), this.content.transform);
        }

        /// <summary>
        /// Inverse of ConvertScreenToTilePoint: content space to world space to screen.
        /// </summary>
        public Vector2 ConvertTileToScreenPoint(Vector2 tilePoint)
        {
            if (_camera == null)
            {
                Debuger.LogWarning("ScrollView4Map ConvertTileToScreenPoint Error: _camera is null.");
                return Vector2.zero;
            }
            return _camera.WorldToScreenPoint(this.content.transform.TransformPoint(tilePoint));
        }

        /// <summary>
        /// The position is split into tile-sized cells. Rows are counted from the top in pairs
        /// (hIndex), and the corner triangles outside the diamond shift the result by one column
        /// and/or row.
        /// </summary>
        public Vector2 StaggeredCoordForPosition(Size mapSize, Size tileSize, Vector2 position )
        {      
		        // Offset of the position inside its cell, with y measured downward from a top
		        // reference built from mapSize and tileSize.
		        int inteWidth = (int)Math.Floor(position.x) % (int)tileSize.width;
                int inteHeight = (int)Math.Floor((mapSize.height / 2 * tileSize.height + tileSize.height / 2 - position.y)) % (int)tileSize.height;
	            int hIndex = (int)Math.Floor((mapSize.height / 2 * tileSize.height + tileSize.height / 2 - position.y) / tileSize.height) * 2;
	            int wIndex = (int)Math.Floor(position.x / (tileSize.width));
	            // Slope of the diamond's edges within a cell.
	            float slope = tileSize.height/tileSize.width;
		
		        int outx = 0;
		        int outy = 0;
		        float slopeP = 0f;
		        // The left half compares against the left corner. The right half measures from the
		        // right edge, and a hit there also moves one column right.
		        if(inteWidth <= tileSize.width / 2)
		        {	
			        slopeP = (tileSize.height / 2 - inteHeight) / inteWidth;
			
			        // A point above the edge line moves one row up, one below the mirrored line
			        // moves one row down. With a 128×64 tile, slope is 0.5; offset (14,4) gives
			        // (32−4)/14 = 2 > 0.5, so row −1.
			        if(slopeP > slope)
			        {
				        outx = 0;
				        outy = -1;
			        }
			        else if(slopeP < -slope)
			        {
				        outx = 0;
				        outy = 1;
			        } 
		        }
		        else
		        {
			        slopeP = (tileSize.height / 2 - inteHeight) / (tileSize.width - inteWidth);
			
			        if(slopeP > slope)
			        {
				        outx = 1;
				        outy = -1;
			        }
			        else if(slopeP < -slope)
			        {
				        outx = 1;
				        outy = 1;
			        }     
		        }

		        return new Vector2(wIndex + outx, hIndex + outy);
        }
        /// <summary>
        /// Timed-move state written by MoveTileToScreenPoint and read by UpdateMove.
        /// </summary>
        Vector2 _moveDestScreenPoint = Vector2.zero;
        Vector2 _moveSrcScreenPoint = Vector2.zero;
        Vector2 _moveTilePoint = Vector2.zero;
        float _moveScale = 0;
        float _moveDeltaTime = 0;
        private void UpdateMove()
        {
            if (_moveDeltaTime > 0)
            {
                // Advances the source point by its share of the remaining distance: 100 px left
                // with 0.5 s remaining and a 0.1 s frame moves it 20 px. It then re-anchors
                // tilePoint under that point.
                Vector2 realDeltaS = (_moveDestScreenPoint - _moveSrcScreenPoint) * Time.deltaTime / _moveDeltaTime;
                _moveSrcScreenPoint = _moveSrcScreenPoint + realDeltaS;

                Vector2 delta = (ConvertScreenToTilePoint(_moveSrcScreenPoint) - _moveTilePoint) * (content.localScale.x);
                content.anchoredPosition = content.anchoredPosition + delta;
                if (_moveScale != 0)
                {
                    // The scale closes on _moveScale by the same share of the remaining time each
                    // frame.
                    float scale = content.localScale.x + Time.deltaTime * (_moveScale - content.localScale.x) / _moveDeltaTime;
                    HandleScale(scale, _moveSrcScreenPoint);
                }
                else
                {
                    CheckOutOfBoundary();
                }

                _moveDeltaTime = _moveDeltaTime - Time.deltaTime;
                // On the last frame, tilePoint is snapped exactly under the destination point.
                if (_moveDeltaTime < 0)
                {
                    _moveDeltaTime = 0;
                    delta = (ConvertScreenToTilePoint(_moveDestScreenPoint) - _moveTilePoint) * (content.localScale.x);
                    content.anchoredPosition = content.anchoredPosition + delta;

                    CheckOutOfBoundary();
                }
            }

        }
    }
}
