/*
 * Runs one-shot delayed callbacks. Add stores each callback with its due time, and on each frame
 * Update collects every timer whose time has passed, removes them, and then invokes them. Because
 * due timers are removed before any callback runs, a callback may call Add without disturbing the
 * current pass. StopAllTimer drops every pending timer and pauses Update until Add or
 * StartAllTimer is called.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LuaFramework
{
    public class TimerManager : Base
    {

        public delegate void TaskFunc(object p);

        private class CombatTimerData
        {
            public object p;           // p值
            public TaskFunc f;         // 回调函数
            public float delay;        // 这个值没用，只是记录目标时间减去调用时间
            public float rt;           // 运行时间点
        }

        /// <summary>
        /// Gate for Update. Add and StartAllTimer set it, and StopAllTimer clears it.
        /// </summary>
        bool runTime;

        private List<CombatTimerData> timers = new List<CombatTimerData>();


        public TimerManager()
        {
        }

        void Update()
        {
            if (!runTime)
            {
                return;
            }
            if (timers.Count > 0)
            {
                List<CombatTimerData> executeTimer = new List<CombatTimerData>();
                // Scaled game time, so timers wait while Time.timeScale is 0.
                float tm = Time.time; // 获得当前时间
                foreach (CombatTimerData timer in timers)
                {
                    // The comparison is strict. For example, Add(0.5) at time 10.0 fires on the
                    // first frame whose time is above 10.5, and a zero delay never fires in the
                    // frame it was added.
                    if (tm > timer.rt)
                    {
                        executeTimer.Add(timer); // 应该运行的回调加入执行列表
                    }

                }

                // Uses the same test and the same tm as the loop above, so exactly the collected
                // timers are removed.
                timers.RemoveAll(t => { if (tm > t.rt) { return true; } else { return false; } });

                foreach (CombatTimerData timer in executeTimer)
                {
                    // A callback that throws stops the rest of this batch; those timers have
                    // already been removed.
                    timer.f(timer.p);
                }
            }
        }
        //  定时器启动一次，花费 delay 秒
        public int Add(float delay, TaskFunc tf, object p = null)
        {
            runTime = true;
            CombatTimerData ctd = new CombatTimerData();
            ctd.delay = delay;
            ctd.p = p;
            ctd.f = tf;
            ctd.rt = Time.time + delay;
            timers.Add(ctd);
            // Always returns 0, so the result identifies no timer.
            return 0;
        }

        /// <summary>
        /// 开启定时器
        /// </summary>
        public void StartAllTimer()
        {
            runTime = true;
        }

        /// <summary>
        /// 停止所有定时器
        /// </summary>
        public void StopAllTimer()
        {
            timers.Clear();
            runTime = false;
        }

        public override void Reset()
        {
            StopAllTimer();
        }
    }

}
