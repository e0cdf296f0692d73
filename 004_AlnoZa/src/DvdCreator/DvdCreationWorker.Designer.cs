namespace DvdCreator
{
	partial class DvdCreationWorker
	{
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.bgw = new System.ComponentModel.BackgroundWorker();
			// 
			// bgw
			// 
			this.bgw.DoWork += new System.ComponentModel.DoWorkEventHandler(this.OnDoWork);
			this.bgw.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.OnRunWorkerCompleted);
		}

		private System.ComponentModel.BackgroundWorker bgw;
	}
}
