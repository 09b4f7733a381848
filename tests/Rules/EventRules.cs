// Rules of the framework core: GlobalEvent, AsyncCombiner, SetTimeout, Lang.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in and the framework are static: every test shares one process state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Rules
{
    /// <summary>
    /// Two event keys for these tests; B is queued from inside an A handler to check when queued
    /// events go out.
    /// </summary>
    public enum TEv { A, B }

    /// <summary>
    /// Every test gets a fresh instance, and the engine and framework are static, so the
    /// constructor first resets the engine clock, drops pending SetTimeout timers and removes
    /// GlobalEvent handlers. Without this, a timer or handler left by an earlier test would fire in
    /// the next one.
    /// </summary>
    public class EventRules
    {
        public EventRules()
        {
            Engine.Reset();
            SetTimeout.Clear();
            GlobalEvent.remove();
        }

        [Fact]
        public void Handlers_run_in_add_order_first_flag_in_front_and_a_throwing_one_does_not_stop_the_rest()
        {
            var seen = new List<string>();
            GlobalEvent.add(TEv.A, a => seen.Add("1:" + a[0]));
            GlobalEvent.add(TEv.A, a => { seen.Add("2"); throw new System.Exception("boom"); });
            GlobalEvent.add(TEv.A, a => seen.Add("3"));
            // The last flag here is true, and the assertion expects it to put this handler ahead
            // of the three added before it.
            GlobalEvent.inst.AddEvent(TEv.A, a => seen.Add("first"), false, true);
            // a[0] in the first handler is this "x". The second handler throws, yet "3" is still
            // expected, so dispatch has to keep calling the handlers after one fails.
            GlobalEvent.dispatch(TEv.A, "x");
            Assert.Equal(new[] { "first", "1:x", "2", "3" }, seen);
        }

        [Fact]
        public void Once_handler_runs_once_others_every_time()
        {
            int once = 0, every = 0;
            // The third argument true makes this handler one-shot: it runs on the first dispatch
            // only, so once ends at 1 while every reaches 2.
            GlobalEvent.add(TEv.A, a => once++, true);
            GlobalEvent.add(TEv.A, a => every++);
            GlobalEvent.dispatch(TEv.A);
            GlobalEvent.dispatch(TEv.A);
            Assert.Equal(1, once);
            Assert.Equal(2, every);
        }

        [Fact]
        public void DispatchAsync_is_delivered_on_the_next_updateEvent_and_one_queued_meanwhile_waits()
        {
            var seen = new List<object>();
            // B is queued while A is being delivered. The test expects B not to go out in the same
            // updateEvent, so seen is [1] after the first call and [1, 2] only after the second.
            GlobalEvent.add(TEv.A, a => { seen.Add(a[0]); GlobalEvent.dispatchAsync(TEv.B, 2); });
            GlobalEvent.add(TEv.B, a => seen.Add(a[0]));
            GlobalEvent.dispatchAsync(TEv.A, 1);
            // dispatchAsync alone runs no handler.
            Assert.Empty(seen);
            GlobalEvent.updateEvent();
            Assert.Equal(new object[] { 1 }, seen);
            GlobalEvent.updateEvent();
            Assert.Equal(new object[] { 1, 2 }, seen);
        }

        [Fact]
        public void Combiner_completes_once_when_the_last_handle_finishes()
        {
            var c = new AsyncCombiner();
            var h1 = c.CreateAsyncHandle();
            var h2 = c.CreateAsyncHandle();
            int done = 0;
            c.AddCompletionCall(() => done++);
            c.RefreshAsyncHandles();
            h1.Finish();
            // A second Finish on h1 must not count as h2 finishing: done is still 0 below.
            h1.Finish();
            Assert.Equal(0, done);
            h2.Finish();
            // The test asserts only after this call, so it does not say whether h2.Finish alone
            // already ran the completion.
            c.RefreshAsyncHandles();
            Assert.Equal(1, done);
        }

        [Fact]
        public void Combiner_without_handles_completes_at_RefreshAsyncHandles_not_when_the_call_is_added()
        {
            var c = new AsyncCombiner();
            int done = 0;
            // With no handles, adding the call must not fire it; it waits for RefreshAsyncHandles.
            c.AddCompletionCall(() => done++);
            Assert.Equal(0, done);
            c.RefreshAsyncHandles();
            Assert.Equal(1, done);
        }

        /// <summary>
        /// Advances time in half-second steps, each one engine frame followed by one updateEvent.
        /// The step count is sec / 0.5 rounded up: RunSeconds(3f) runs 6 steps and RunSeconds(0.5f)
        /// runs 1.
        /// </summary>
        static void RunSeconds(float sec)
        {
            for (float t = 0; t < sec; t += 0.5f)
            {
                Engine.Frame(0.5f);
                GlobalEvent.updateEvent();
            }
        }

        /// <summary>
        /// A 1 s timer has not fired after 0.5 s. By 3.5 s in all, a repeating timer has fired at
        /// 1, 2 and 3 s, which makes 3. With autoRemove true or repeat false, it fires only once.
        /// </summary>
        [Theory]
        [InlineData(false, true, 3)]
        [InlineData(true, true, 1)]
        [InlineData(false, false, 1)]
        public void Timer_repeats_every_interval_unless_one_shot(bool autoRemove, bool repeat, int calls)
        {
            int n = 0;
            SetTimeout.add(1f, () => n++, autoRemove, repeat);
            RunSeconds(0.5f);
            Assert.Equal(0, n);
            RunSeconds(3f);
            Assert.Equal(calls, n);
        }

        [Fact]
        public void A_TimerManager_timer_ticks_every_interval_until_stopped()
        {
            int n = 0;
            // The interval here is 1000 against 1f for SetTimeout. Three ticks in 3 s are
            // expected, and stop() means the next 2 s add none.
            YKTimer t = TimerManager.Instance.getTimer(1000);
            t.addOnTimer(() => n++);
            t.start();
            RunSeconds(3f);
            t.stop();
            RunSeconds(2f);
            Assert.Equal(3, n);
        }

        [Fact]
        public void Clear_flag_drops_only_that_flags_timers()
        {
            int a = 0, b = 0;
            // The first argument names a group. Clear("a") drops a's timer before it ever fires,
            // while b fires at 1 and 2 s.
            SetTimeout.add("a", 1f, () => a++, false, true);
            SetTimeout.add("b", 1f, () => b++, false, true);
            SetTimeout.Clear("a");
            RunSeconds(2f);
            Assert.Equal(0, a);
            Assert.Equal(2, b);
        }

        [Theory]
        [InlineData("t1.greet", new object[] { "Ann", 3 }, "Hello Ann, 3")]
        [InlineData("t1.two", new object[0], "A\nB")]
        [InlineData("t1.absent", new object[] { 1 }, "t1.absent")]
        public void Lang_fills_arguments_and_shows_an_unknown_key_itself(string key, object[] args, string text)
        {
            // The table has one key, a tab and a text per line. A line without a tab adds nothing
            // and does not stop later lines, a \r before \n is not kept, and a written backslash-n
            // becomes a line break. {0} and {1} take args in order, and an unknown key comes back
            // as its own text.
            Lang.init("t1.greet\tHello {0}, {1}\r\nno tab line\nt1.two\tA\\nB\n");
            Assert.Equal(text, Lang.get(key, args));
        }
    }
}
