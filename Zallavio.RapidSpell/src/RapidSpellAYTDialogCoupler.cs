/*
 * Keeps a dialog spell checker and an as-you-type checker in step. Once both are set, a word added
 * or ignored-all in either one is marked ignore-all in the other's engine. Dialog events also
 * schedule a delayed repaint of the as-you-type underlines on a background thread.
 */
using System.ComponentModel;
using System.Drawing;
using Zallavio.RapidSpell.Event;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// Keeps a RapidSpellDialog and a RapidSpellAsYouType in step.
	/// </summary>
	[
	ToolboxBitmap(typeof(System.Drawing.Bitmap)),
	ToolboxItem(true),
	DesignTimeVisible(true),
	Designer(typeof(System.ComponentModel.Design.ComponentDesigner))]
	public class RapidSpellAYTDialogCoupler : System.ComponentModel.Component
    {
		private RapidSpellDialog rapidSpellDialog = null;
		[ 
		CategoryAttribute("Behavior"),
		DescriptionAttribute("The RapidSpellDialog Control.")
		] 
		public RapidSpellDialog RapidSpellDialog
		{
			get { return rapidSpellDialog; }
			set 
			{
				rapidSpellDialog = value;
				// Both setters call configure, so the handlers are attached as soon as the second
				// of the two is assigned, in either order.
				configure(); 
			}
		}

		private RapidSpellAsYouType rapidSpellAsYouType = null;
		
		[ 
		CategoryAttribute("Behavior"),
		DescriptionAttribute("The RapidSpellAsYouType Control.")
		]
		public RapidSpellAsYouType RapidSpellAsYouType
		{
			get { return rapidSpellAsYouType; }
			set 
			{
				rapidSpellAsYouType = value;
				configure();
			}
		}
        
        private void configure()
        {
            // Handlers are attached only while both are non-null; setting either back to null
            // detaches nothing.
            if (RapidSpellDialog != null && RapidSpellAsYouType != null)
            {
                RapidSpellDialog.SpellCheckStartedTextBox +=
                    new RapidSpellDialog.TextBoxSpellCheckEventHandler(RSDStarted);
                RapidSpellDialog.SpellCheckFinishedTextBox +=
                    new RapidSpellDialog.TextBoxSpellCheckEventHandler(RSDFinished);
                RapidSpellDialog.WordIgnored +=
                    new RapidSpellDialog.WordIgnoredEventHandler(RSDWordIgnored);
                RapidSpellDialog.WordChanged +=
                    new RapidSpellDialog.WordChangedEventHandler(RSDWordChanged);
                RapidSpellDialog.WordAdded += 
                    new RapidSpellDialog.WordAddedEventHandler(RSDWordAdded);
                RapidSpellAsYouType.WordIgnored += 
                    new RapidSpellAsYouType.WordIgnoredEventHandler(RSAWordIgnored);
                RapidSpellAsYouType.WordAdded += 
                    new RapidSpellAsYouType.WordAddedEventHandler(RSAWordAdded);
            }
        }
        
        public void RSDWordAdded(object sender,WordAddedEventArgs e)
        {
            // The dialog's added word becomes ignore-all in the as-you-type checker, and
            // ForceCheckAll rechecks the text so existing marks for that word can be refreshed.
            RapidSpellAsYouType.RapidSpellChecker.IgnoreAll(e.BadWord.Word);
            RapidSpellAsYouType.ForceCheckAll();
        }
        
        public void RSDWordIgnored(object sender, WordIgnoredEventArgs e)
        {
            // Only "ignore all" carries over; a single ignore touches just the dialog's current
            // occurrence, though a repaint is still scheduled.
            if (e.All)
            {
                RapidSpellAsYouType.RapidSpellChecker.IgnoreAll(e.BadWord.Word);
                RapidSpellAsYouType.ForceCheckAll();
            }
            
            delayPaint();//paint later, Async
            
        }
        
        public void RSDWordChanged(object sender, WordChangedEventArgs e)
        {
        	delayPaint();
        }
        
        public void RSDStarted(object sender, TextBoxSpellCheckEventArgs e)
        {
           //repaint soon
            delayPaint();//paint later, Async
        }
        
        public void RSDFinished(object sender, TextBoxSpellCheckEventArgs e)
        {   
            //repaint, in case the start never happened
            delayPaint();//paint later, Async
        }
        
        public void RSAWordAdded(object sender, WordAddedEventArgs e)
        {
            // Reverse direction: an as-you-type addition becomes ignore-all in the dialog's
            // engine, and no repaint is scheduled.
            RapidSpellDialog.CheckerEngine.IgnoreAll(e.BadWord.Word);
        }
        
        public void RSAWordIgnored(object sender, WordIgnoredEventArgs e)
        {
            if (e.All)
            {
                RapidSpellDialog.CheckerEngine.IgnoreAll(e.BadWord.Word);
            }
        }
        
        private void delayPaintThread(){
        	// The sleep runs on the background thread, so the dialog's event handler returns first
        	// and RepaintUnderlines then runs off the caller's thread.
        	System.Threading.Thread.Sleep(100);
            RapidSpellAsYouType.RepaintUnderlines(); 
        }
        /// <summary>
        /// Holds the one pending repaint thread; delayPaint checks it so that calls made within the
        /// 100 ms window collapse into a single repaint.
        /// </summary>
        private System.Threading.Thread t=null;
        /// <summary>
        /// The event handler returns at once and the repaint follows later; while one repaint is
        /// pending no other thread is started. A background thread does not keep the process
        /// alive at exit.
        /// </summary>
        private void delayPaint(){
        	// For example, a thread started at 0 ms makes a call at 50 ms do nothing, while a call
        	// at 150 ms, after the thread has ended, starts a new one.
        	if(t==null || !t.IsAlive){
	        	t = new System.Threading.Thread(new System.Threading.ThreadStart(delayPaintThread));
	            t.IsBackground=true;
	            t.Start();
        	}
        }
	}
}
