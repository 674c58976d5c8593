/*
 * Shows a waiting message whose trailing dots grow by one each second and wrap back to none after
 * five, until the window closes. Window_Loaded fetches the two storyboards, hooks Closed, shows
 * the prompt and calls StartClock. Each ContinueFetch tick sleeps on a pool thread, checks
 * isClosed, hands the text change to the UI thread and queues the next tick. The volatile isClosed
 * flag is the only state shared across threads, and setting it ends the chain.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SOLVEZA
{
    /// <summary>
    /// WaitWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WaitWindow : Window
    {
        private string Prompt = "正在执行任务中,请稍后.....";
        private System.Windows.Media.Animation.Storyboard showClockFaceStoryboard;
        private System.Windows.Media.Animation.Storyboard hideClockFaceStoryboard;
        /// <summary>
        /// Written on the UI thread by the Closed handler and read on pool threads by
        /// ContinueFetch, hence volatile.
        /// </summary>
        private volatile bool isClosed;
        public WaitWindow()
        {
            InitializeComponent();

             
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            showClockFaceStoryboard = (Storyboard)this.Resources["ShowClockFaceStoryboard"];
            hideClockFaceStoryboard = (Storyboard)this.Resources["HideClockFaceStoryboard"];
 
            // The flag is set before the storyboards are touched, so a tick that wakes after
            // closing returns without updating text or queuing another tick.
            Closed += (s, ev) =>
                {
                    isClosed = true;
                    showClockFaceStoryboard.Stop(this);
                    hideClockFaceStoryboard.Begin(this);
                };
            this.tbPrompt.Text = Prompt;
            showClockFaceStoryboard.Begin(this);
          
            this.StartClock();
        }
        private void HideClockFaceStoryboard_Completed(object sender, EventArgs e)
        {
        }
       
       
       
        public void StartClock()
        {
            StartClockHandler handler = new StartClockHandler(this.ContinueFetch);
            // ContinueFetch runs on a thread-pool thread, so the one-second sleeps never block the
            // UI thread.
            System.Threading.Tasks.Task.Run(() => handler());
        }
        public delegate void StartClockHandler();
        private void ContinueFetch()
        {
            System.Threading.Thread.Sleep(1000);
            if (isClosed)
            {
                return;
            }
            // NewPrompt is read inside the queued action, so Prompt is only read and written on
            // the UI thread.
            this.tbPrompt.Dispatcher.BeginInvoke((Action)(() =>
                {
                    Prompt = this.NewPrompt;
                    this.tbPrompt.Text = Prompt;
                }));
            // Each tick queues the next one, which keeps the dots cycling until the window
            // is closed.
            StartClockHandler handler = new StartClockHandler(this.ContinueFetch);
            System.Threading.Tasks.Task.Run(() => handler());
        }
        private int PromptWaitNum
        {
            get
            {
                // A null or empty prompt yields -1, which NewPrompt turns into the base text
                // without dots.
                if (string.IsNullOrEmpty(Prompt))
                {
                    return -1;
                }
                string strTrimed = this.Prompt.TrimEnd('.');
                return this.Prompt.Length - strTrimed.Length;
            }
        }
        private string NewPrompt
        {
            get
            {
                int nWaitNum = this.PromptWaitNum;
                if (nWaitNum == -1)
                {
                    return "正在执行任务中,请稍后";
                }
                // The initial text has five dots, so the first tick strips them all; each later
                // tick adds one dot, giving zero to five dots in a cycle of six seconds.
                if (nWaitNum >= 5)
                {
                    return Prompt.TrimEnd('.');
                }
                return this.Prompt + ".";
            }
        }
    }
}
