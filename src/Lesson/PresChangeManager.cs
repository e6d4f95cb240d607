using System.Collections.Generic;
using System.Threading;

namespace Rain.Lesson
{
    /// <summary>
    /// 授课中幻灯片变化的提交：排队的页在后台线程中逐个提交给服务器（update-slides）
    /// </summary>
    public class PresChangeManager
    {
        private readonly List<Slide> _changedSlides = new List<Slide>();
        private Thread _updateThread = null;

        /// <summary>
        /// 排入一页待提交的变化；同一页只排一次
        /// </summary>
        public void UpdateSlideChanges(Slide slide)
        {
            // The list is also the lock for _updateThread, so queuing and starting the worker
            // happen together.
            lock (_changedSlides)
            {
                // Duplicates are dropped only while queued; once the worker takes a slide, it can
                // be queued again.
                if (!_changedSlides.Contains(slide))
                {
                    _changedSlides.Add(slide);
                }
                // Only one worker runs at a time. It is a background thread, so it does not keep
                // the process alive.
                if (_updateThread == null || !_updateThread.IsAlive)
                {
                    _updateThread = new Thread(new ThreadStart(DoUpdateChanges));
                    _updateThread.IsBackground = true;
                    _updateThread.Start();
                }
            }
        }

        /// <summary>
        /// 停止提交并丢弃未提交的变化
        /// </summary>
        public void StopUpdateChanges()
        {
            lock (_changedSlides)
            {
                _changedSlides.Clear();
                try
                {
                    if (_updateThread != null && _updateThread.IsAlive)
                    {
                        _updateThread.Abort();
                    }
                }
                catch { }
                // Cleared so the next UpdateSlideChanges starts a fresh worker.
                _updateThread = null;
            }
        }

        /// <summary>
        /// Takes slides first-in first-out and exits when the queue is empty. The request runs
        /// outside the lock so callers are not blocked.
        /// </summary>
        private void DoUpdateChanges()
        {
            try
            {
                while (true)
                {
                    Slide slide;
                    lock (_changedSlides)
                    {
                        if (_changedSlides.Count == 0)
                        {
                            return;
                        }
                        slide = _changedSlides[0];
                        _changedSlides.RemoveAt(0);
                    }
                    var ret = new PresChangeRet_V3();
                    ret.PresentationUpdated(new KeyValuePair<string, Slide>(slide.SlideId, slide));
                    // With no operations, UpToDate stays unchanged, and the slide is not retried
                    // unless queued again.
                    if (ret.operations != null)
                    {
                        slide.UpToDate = true;
                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (System.Exception ex)
            {
                // After an error the worker ends, and slides left in the queue wait for the next
                // UpdateSlideChanges.
                Globals.ThisAddIn.log("PresChangeManager Error: " + ex.ToString(), Definations.LogLevel.Error);
            }
        }
    }
}
