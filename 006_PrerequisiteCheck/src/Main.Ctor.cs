/*
 * Builds the prerequisite-check window's controls at construction.
 */
namespace PrerequisiteCheck
{
	public partial class Main
	{
		public Main()
		{
			InitializeComponent();
		}
	}
}
