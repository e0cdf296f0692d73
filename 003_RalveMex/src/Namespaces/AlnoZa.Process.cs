// PlaylistForm.CheckSelected.cs imports AlnoZa.Process and uses nothing of it. The namespace is declared here, in this program
// only: declared in the shared framework it would hide System.Diagnostics.Process from the framework's own
// AlnoZa.* code.
namespace AlnoZa.Process
{
}
