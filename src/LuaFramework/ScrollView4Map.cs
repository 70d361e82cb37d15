/*
 * Drives a zoomable, scrollable tile map inside a ScrollRect. Single-finger drags go to the base
 * scroll behaviour, two-finger pinches rescale the content around the pinch midpoint, and a double
 * tap while zoomed out animates a zoom to 0.7 around the tapped point. Each frame, Update handles
 * pinch and tap input, then advances the auto-scale and the timed move, whose state lives in
 * private fields. Position and scale changes end in CheckOutOfBoundary, which clamps the anchored
 * position. Screen points become content-local points through the map camera, and staggered tile
 * coordinates through StaggeredCoordForPosition.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace LuaFramework
{
    public class ScrollView4Map : ScrollRect
    {
        /// <summary>
        /// Subtracted from the row index returned by StaggeredCoordForPosition.
        /// </summary>
        private const float TileOffsetY = 36.0f;
        private Vector2 TileOffset = new Vector2(0, 1152);
        /// <summary>
        /// Screen position of the previous tap; a new tap within 50 pixels and 0.5 s of it counts
        /// as a double tap. OnBeginDrag resets it to zero so a drag breaks the sequence.
        /// </summary>
        private Vector2 _lastClickPoint = Vector2.zero;

        /// <summary>
        /// Auto-scale state: the screen point to scale around, the initial speed and acceleration
        /// of the scale curve, the scale it starts from and the time elapsed. A zero
        /// _autoScaleAccSpd means no auto-scale is running.
        /// </summary>
        private Vector2 _autoScaleCenterPoint = new Vector2();
        private float _autoScaleInitSpd = 0.0f;
        private float _autoScaleAccSpd = 0.0f;
        private float _autoScaleInitValue = 0.0f;
        private float _autoScaleAccumulatedTime = 0.0f;
        /// <summary>
        /// Bounds applied by HandleScale to every scale change.
        /// </summary>
        public float _maxScale = 1.35f;
        public float _minScale = 0.04f;
        /// <summary>
        /// Auto-scale only acts while the scale is above _autoScaleUpper and brings it down to that
        /// value within _autoScaleTime seconds at most.
        /// </summary>
        public float _autoScaleUpper = 1.2f;
        public float _autoScaleTime = 0.7f;
        

        /// <summary>
        /// Set by Init; while _camera is null, Update does nothing and the two conversion helpers
        /// that check it return zero.
        /// </summary>
        private Camera _camera = null;
        private Transform _mapTransform = null;
        private TMXTiledMap _map = null;
        private MapManager _mapManager = null;

        protected override void Start()
        {
            Init();
        }

        /// <summary>
        /// Only the first call does the lookups; later calls return at once because _camera is
        /// already set. The camera path and the Map/BG child under content are fixed.
        /// </summary>
        public void Init()
        {
            //防止在别的界面执行到这个函数， 此判断为了检查是否世界地图界面
            if (_camera != null)
                return;

            _camera = GameObject.Find("GUIRoot").transform.FindChild("Canvas3/MapCamera").GetComponent<Camera>();
            _mapTransform = this.content.transform.FindChild("Map/BG");
            if (_mapTransform != null)
                _map = _mapTransform.GetComponent<TMXTiledMap>();
            _mapManager = AppFacade.Instance.GetManager<MapManager>("MapManager");
        }

        /// <summary>
        /// True while a single-finger drag has been started on the base ScrollRect; a second finger
        /// clears it.
        /// </summary>
        private bool _bIsDragBegin = false;

        /// <summary>
        /// Pointer id of the most recent forwarded drag event, or -1. OnEndDrag only forwards the
        /// end for that pointer, so base inertia does not start from a pointer that never dragged.
        /// It is static, so every instance shares it.
        /// </summary>
        static int curPointId = -1;
        public override void OnBeginDrag(PointerEventData eventData)
        {
            // Any new drag cancels the base inertia first.
            StopMovement();
            curPointId = -1;
            // With two or more fingers down, the drag is left to the pinch handling in Update and
            // is not started on the base class.
            if (Input.touchCount > 1)
            {
                _bIsDragBegin = false;
                return;
            }
            _lastClickPoint = Vector3.zero;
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

            // A drag that continues after a pinch, such as when one of two fingers lifts, was
            // never begun on the base class. It is begun here from the current event, and this
            // frame's movement is skipped.
            if (!_bIsDragBegin)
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
            // Ending while several fingers are down, or from a pointer other than the one that
            // last dragged, skips the base end, which would otherwise start inertia.
            if (Input.touchCount > 1 || curPointId != eventData.pointerId)
            {
                return;
            }
            
            base.OnEndDrag(eventData);
        }

        private double _lastClickTime = 0;  // 上次点击的时间
        private float _preDistance = 0;
        private float _moveDeltaTime = 0;	// 移动时间
        private Vector2 _moveDestScreenPoint;// 移动终点
        private Vector2 _moveSrcScreenPoint;	// 移动起点
        private Vector2 _moveTilePoint;
        private float _moveScale = 0;

        /// <summary>
        /// Order each frame: pinch or double-tap input first, then the auto-scale step, then the
        /// timed move step.
        /// </summary>
        private void Update()
        {
            if (_camera == null)
                return;

            if (Input.touchCount > 1)
            {
                StopAutoScale();
            }
            // 双指缩放
            if (2 == Input.touchCount)
            {
                Touch t0 = Input.GetTouch(0);
                Touch t1 = Input.GetTouch(1);
                Vector2 point0 = t0.position;
                Vector2 point1 = t1.position;
                float curDistance = (point0 - point1).magnitude;
                // A finger that just landed only records the starting distance and stops inertia;
                // no scaling happens on that frame.
                if (t0.phase == TouchPhase.Began || t1.phase == TouchPhase.Began)
                {
                    _preDistance = curDistance;
                    StopMovement();
                }
                else if (t0.phase == TouchPhase.Moved || t1.phase == TouchPhase.Moved)
                {
                    // The new scale is the current scale times the ratio of finger distances since
                    // last frame. For example, scale 1.0 with fingers going from 200 to 250 pixels
                    // apart gives 1.25.
                    float scale = curDistance * this.content.localScale.x / _preDistance;
                    HandleScale(scale, (point0 + point1) / 2);
                }
                // Stored every frame, so each step scales only by the change since the previous
                // frame.
                _preDistance = curDistance;
            }
            else
            {
                // Double taps are only looked for while the scale is at or below MapManager's
                // mini-map threshold.
                if (getScale() <= _mapManager.m_MiniMapStartShowScale)
                {

                    // 鼠标点击
                    if (1 == Input.touchCount || Input.GetMouseButtonDown(0))
                    {
                        bool bTapped = false; Vector2 pos = Vector2.zero;
                        if (Input.touchCount == 1)  // 触摸屏
                        {
                            Touch t = Input.GetTouch(0);
                            // A touch counts as a tap only on the frame it ends; the mouse counts
                            // on the frame the button goes down.
                            if (t.phase == TouchPhase.Ended)
                            {
                                pos = t.position;
                                bTapped = true;
                            }
                        }
                        else
                        {
                            pos = Input.mousePosition;
                            bTapped = true;
                        }
                        if (bTapped)
                        {
                            double curTime = Time.realtimeSinceStartup;
                            if (Vector2.Distance(pos, _lastClickPoint) < 50f
                            && (curTime - _lastClickTime) < 0.5)
                            {
                                // Passes the content point currently under the tap as the point to
                                // keep there, so the view does not pan. It zooms towards 0.7
                                // around that point over 0.7 minus the current scale seconds, e.g.
                                // 0.5 s from scale 0.2.
                                MoveTileToScreenPoint(pos, ConvertScreenToTilePoint(pos), 0.7f - getScale(), 0.7f);
                            }
                            _lastClickPoint = pos;
                            _lastClickTime = curTime;
                        }
                    }
                }
            }
            UpdateAutoScale(Time.deltaTime);

            UpdateMove();
        }

        /// <summary>
        /// Reads x only; every scale change here sets x and y to the same value.
        /// </summary>
        public float getScale()
        {
            return this.content.localScale.x;

        }
        /// <summary>
        /// Zooms about midPoint: the content point under midPoint is measured before and after
        /// rescaling, and the content is shifted by the difference times the new scale, so that
        /// point stays under midPoint. If the clamped scale equals the current one, it returns
        /// early and the boundary is not rechecked.
        /// </summary>
        private void HandleScale(float scale, Vector2 midPoint)
        {
            RectTransform targetRect = this.content;
            scale = Mathf.Clamp(scale, _minScale, _maxScale);
            if (scale == targetRect.localScale.x)
                return;


            // 先记下中点，以后自动缩放用到
            _autoScaleCenterPoint = midPoint;
            Vector2 preTileCoord = ConvertScreenToTilePoint(midPoint);
            // 等比缩放
            targetRect.localScale = new Vector3(scale, scale, targetRect.localScale.z);
            // 调整当前位置
            Vector2 curTileCoord = ConvertScreenToTilePoint(midPoint);
            Vector2 offset = (curTileCoord - preTileCoord) * scale;
            targetRect.localPosition += new Vector3(offset.x, offset.y, 0);
            CheckOutOfBoundary();
        }

        /// <summary>
        /// Prepares the auto-scale curve only when the scale is above _autoScaleUpper. Speed and
        /// acceleration both carry the sign of the gap: scale 1.35, upper 1.2 and time 0.7 give gap
        /// -0.15, speed about -0.43 per second and acceleration about -0.61. The scale therefore
        /// falls ever faster, and UpdateAutoScale stops it at the upper value.
        /// </summary>
        private void SetAutoScale()
        {
            float curScaleX = this.content.localScale.x;
            if (curScaleX > _autoScaleUpper)
            {
                _autoScaleInitSpd = 2 * (_autoScaleUpper - curScaleX) / _autoScaleTime;
                _autoScaleAccSpd = 2 * (_autoScaleUpper - curScaleX) / (_autoScaleTime * _autoScaleTime);
                _autoScaleInitValue = curScaleX;
                _autoScaleAccumulatedTime = 0.0f;
            }
        }

        private void StopAutoScale()
        {
            // Zero acceleration is the idle marker checked by UpdateAutoScale.
            if (_autoScaleAccSpd != 0)
            {
                _autoScaleInitSpd = 0.0f;
                _autoScaleAccSpd = 0.0f;
                _autoScaleAccumulatedTime = 0.0f;
                _autoScaleInitValue = 0.0f;
            }
        }

        private void UpdateAutoScale(float dt)
        {
            if (_autoScaleAccSpd == 0)
                return;
            float curScaleX = this.content.localScale.x;
            // Runs until the scale is no longer above the upper value or the elapsed time reaches
            // _autoScaleTime, then clears the state.
            if ((curScaleX > _autoScaleUpper) && _autoScaleAccumulatedTime < _autoScaleTime)
            {
                _autoScaleAccumulatedTime = Mathf.Min(_autoScaleAccumulatedTime + dt, _autoScaleTime);
                // The offset from the starting scale is speed·t + ½·acceleration·t². The result is
                // floored at _autoScaleUpper, so the curve never goes below it.
                float scale = _autoScaleInitSpd * _autoScaleAccumulatedTime + 0.5f * _autoScaleAccSpd * _autoScaleAccumulatedTime * _autoScaleAccumulatedTime;
                scale += _autoScaleInitValue;
                if (curScaleX > _autoScaleUpper)
                {
                    scale = Mathf.Max(scale, _autoScaleUpper);
                }
                HandleScale(scale, _autoScaleCenterPoint);
            }
            else
            {
                StopAutoScale();
            }
        }

        /// <summary>
        /// Clamps the anchored position to fixed margins around the scaled content: x between
        /// -width·scale+320 and -320, y between 568 and height·scale-568. For example, width 2000
        /// at scale 0.5 allows x from -680 to -320. The left and top limits are tested first, and
        /// the result is always true.
        /// </summary>
        private bool CheckOutOfBoundary()
        {
            RectTransform targetRect = this.content;

            float intoLeftDis = -320;
            float intoRightDis = -targetRect.rect.width * targetRect.transform.localScale.x + 320;
            float intoUpDis = targetRect.rect.height * targetRect.transform.localScale.x - 568;
            float intoDownDis = 568;
            Vector3 curPos = targetRect.anchoredPosition;

            // 左出界
            if (curPos.x > intoLeftDis)
            {
                curPos.x = intoLeftDis;
            }
            else if (curPos.x < intoRightDis)
            {
                curPos.x = intoRightDis;
            }

            if (curPos.y > intoUpDis)
            {
                curPos.y = intoUpDis;
            }
            else if (curPos.y < intoDownDis)
            {
                curPos.y = intoDownDis;
            }

            targetRect.anchoredPosition = curPos;

            return true;
        }

        /// <summary>
        /// 移动某瓦片至指定屏幕坐标点
        /// </summary>
        /// <param name="screenPoint">目标屏幕坐标</param>
        /// <param name="tileCoord">瓦片地图坐标</param>
        /// <param name="deltaTime">移动加速时间</param>
        /// <param name="scale">最终放大倍数</param>
        public void MoveTileCoordToScreenPoint(Vector2 screenPoint, Vector2 tileCoord, float deltaTime = 0, float scale = 0)
        {
            // Tile coordinates are resolved through the layer named TileLayer; without it, nothing
            // moves.
            TMXLayer layer = _map.getLayer("TileLayer");
            if (layer == null)
            {
                Debuger.LogError("ScrollView4Map MoveTileCoordToScreenPoint Error: layer is null.");
                return;
            }
            // Adding half a tile turns the tile's position into its centre in map space, which is
            // then carried through world space into content-local space.
            Vector2 pos = layer.getPositionAt(ref tileCoord) + new Vector2(_map._tileSize.width / 2, _map._tileSize.height / 2);
            Vector2 tilePoint = (Vector2)this.content.InverseTransformPoint(_mapTransform.TransformPoint(pos));
            MoveTileToScreenPoint(screenPoint, tilePoint, deltaTime, scale);
        }

        /// <summary>
        /// 移动某瓦片坐标至指定屏幕坐标点
        /// </summary>
        /// <param name="screenPoint">目标屏幕坐标</param>
        /// <param name="tilePoint">世界瓦片坐标</param>
        /// <param name="deltaTime">移动加速时间</param>
        /// <param name="scale">最终放大倍数</param>
        public void MoveTileToScreenPoint(Vector2 screenPoint, Vector2 tilePoint, float deltaTime = 0, float scale = 0)
        {
            if (_camera == null)
                return;
            // Starting a move cancels ScrollRect inertia and any timed move in progress.
            StopMovement();
            _moveDeltaTime = 0;
            if (0 == deltaTime)
            {
                // This is the difference between the content point now under screenPoint and
                // tilePoint, scaled to parent units. Adding it to the anchored position puts
                // tilePoint under screenPoint.
                Vector2 dif = (ConvertScreenToTilePoint(screenPoint) - tilePoint) * this.content.localScale.x;
                this.content.anchoredPosition += dif;

                if (0 != scale)
                {
                    HandleScale(scale, screenPoint);
                }
                CheckOutOfBoundary();
            }
            else
            {
                _moveDeltaTime = deltaTime;
                _moveDestScreenPoint = screenPoint;
                // The animation starts from where tilePoint appears on screen now; UpdateMove
                // slides that screen point to _moveDestScreenPoint.
                _moveSrcScreenPoint = ConvertTileToScreenPoint(tilePoint);
                _moveScale = scale;
                _moveTilePoint = tilePoint;
            }
        }

        public Vector2 ConvertScreenToTilePoint(Vector2 screenPoint)
        {
            if (_camera == null)
            {
                Debuger.LogWarning("ScrollView4Map ConvertScreenToTilePoint Error: _camera is null.");
                return Vector2.zero;
            }
            // The ray through the screen point is intersected using the content transform. The
            // result is used as a content-local point, the same space ConvertTileToScreenPoint
            // maps back with TransformPoint.
            return TMXLayer.RayCrossWithPlaneXY(_camera.ScreenPointToRay(screenPoint), this.content.transform);
        }

        public Vector2 ConvertTileToScreenPoint(Vector2 tilePoint)
        {
            if (_camera == null)
            {
                Debuger.LogWarning("ScrollView4Map ConvertTileToScreenPoint Error: _camera is null.");
                return Vector2.zero;
            }
            return _camera.WorldToScreenPoint(this.content.transform.TransformPoint(tilePoint));
        }

        public Vector2 ConvertScreenToTileCoord(Vector2 screenPoint)
        {
            // Unlike the two helpers above, this has no camera check, and the ray is intersected
            // using the map transform rather than the content.
            Vector2 curPos = TMXLayer.RayCrossWithPlaneXY(_camera.ScreenPointToRay(screenPoint), _mapTransform.transform);
            return StaggeredCoordForPosition(_map._mapSize, _map._tileSize, curPos);
        }

        /// <summary>
        /// Picks a tile in a staggered layout. The position is split into a column cell of tile
        /// width and a band of tile height measured down from the map top. Each band holds two
        /// rows, so the band number is doubled. The point is then compared with the diamond edges
        /// from the cell's left or right corner; points outside the diamond move one row up or
        /// down, and into the next column on the right half.
        /// </summary>
        public Vector2 StaggeredCoordForPosition(Size mapSize, Size tileSize, Vector2 position)
        {
            int wOffset = (int)Math.Floor(position.x) % (int)tileSize.width;
            int hOffset = (int)(Math.Floor(mapSize.height / 2f * tileSize.height + tileSize.height / 2f - position.y)) % (int)tileSize.height;
            int hIndex = (int)(Math.Floor((mapSize.height / 2f * tileSize.height + tileSize.height / 2f - position.y) / tileSize.height)) * 2;
            int wIndex = (int)(Math.Floor(position.x / tileSize.width));
            // Slope of a diamond edge; curGradient is the slope from the nearer side corner to the
            // point.
            float gradient = tileSize.height / tileSize.width;
            int wFix = 0;
            int hFix = 0;
            float curGradient = 0f;
            if (wOffset <= tileSize.width / 2f)
            {
                // wOffset is an int but the numerator is a float, so wOffset 0 gives an infinite
                // slope instead of an exception.
                curGradient = (tileSize.height / 2f - hOffset) / wOffset;
                if (curGradient > gradient)     // ↑
                {
                    wFix = 0;
                    hFix = -1;
                }
                else if (curGradient < (-gradient))     // ↓
                {
                    wFix = 0;
                    hFix = 1;
                }
            }
            else
            {
                curGradient = (tileSize.height / 2f - hOffset) / (tileSize.width - wOffset);
                if (curGradient > gradient)     // ↓
                {
                    wFix = 1;
                    hFix = -1;
                }
                else if (curGradient < (-gradient))     // ↑
                {
                    wFix = 1;
                    hFix = 1;
                }
            }
            // Example with 100×50 tiles and map height 10: position (10, 265) gives band top 275,
            // wOffset 10, hOffset 10 and hIndex 0. The slope (25-10)/10 = 1.5 is above 0.5, so
            // hFix is -1 and the result is (0, -37).
            return new Vector2(wIndex + wFix, hIndex + hFix - TileOffsetY);
        }

        /// <summary>
        /// Each frame, the source screen point moves by deltaTime/remaining of its remaining gap,
        /// which is a constant speed, and the content is shifted so _moveTilePoint stays under it.
        /// For example, 100 pixels left with 0.5 s remaining and a 0.1 s frame moves 20 pixels,
        /// leaving 80 for 0.4 s.
        /// </summary>
        private void UpdateMove()
        {
            if (_moveDeltaTime <= 0)
                return;

            Vector2 offset = (_moveDestScreenPoint - _moveSrcScreenPoint) * Time.deltaTime / _moveDeltaTime;
            _moveSrcScreenPoint += offset;
            Vector2 dif = (ConvertScreenToTilePoint(_moveSrcScreenPoint) - _moveTilePoint) * this.content.localScale.x;
            this.content.anchoredPosition += dif;

            if (0 != _moveScale)
            {
                // The scale closes the same fraction of its gap to _moveScale. HandleScale checks
                // the boundary itself, so the explicit check is needed only without scaling.
                float scale = this.content.localScale.x + Time.deltaTime * (_moveScale - this.content.localScale.x) / _moveDeltaTime;
                HandleScale(scale, _moveSrcScreenPoint);
            }
            else
            {
                CheckOutOfBoundary();
            }

            _moveDeltaTime -= Time.deltaTime;
            // On the last frame the tile is snapped exactly onto the destination, removing any
            // drift left by the steps.
            if (_moveDeltaTime < 0.0f)
            {
                _moveDeltaTime = 0.0f;
                dif = (ConvertScreenToTilePoint(_moveDestScreenPoint) - _moveTilePoint) * this.content.localScale.x;
                this.content.anchoredPosition += dif;
                CheckOutOfBoundary();
            }
        }
    }
}
