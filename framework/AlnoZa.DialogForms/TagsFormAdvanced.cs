using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AlnoZa.AppFxApi;
using AlnoZa.Utils;

namespace AlnoZa.DialogForms
{
    /// <summary>The choices of the tags form that outlive one showing of it.</summary>
    public class TagsFormStateData
    {
        public TagsFormStateData()
        {
        }

        public TagsFormStateData(TagsFormStateData other)
        {
            if (other == null)
                return;
            AutoNumberTracks = other.AutoNumberTracks;
            UseYear = other.UseYear;
            UseTitle = other.UseTitle;
        }

        /// <summary>The files get track numbers 1, 2, ... in list order.</summary>
        public bool AutoNumberTracks { get; set; }
        /// <summary>An empty year becomes the current one.</summary>
        public bool UseYear { get; set; }
        /// <summary>Each file keeps its own title (else the typed title goes to all).</summary>
        public bool UseTitle { get; set; }
    }

    /// <summary>
    /// Edits the tags of one or more files to be converted: what is typed goes to every file, an empty box leaves each
    /// file's value. "Auto tags" asks the host (AutoTagsClicked) to look the tags up, and Update shows what was found.
    /// </summary>
    public class TagsFormAdvanced : Form
    {
        private readonly TextBox titleBox = new TextBox();
        private readonly TextBox artistBox = new TextBox();
        private readonly TextBox albumBox = new TextBox();
        private readonly TextBox genreBox = new TextBox();
        private readonly TextBox yearBox = new TextBox();
        private readonly TextBox commentBox = new TextBox();
        private readonly CheckBox autoNumberBox = new CheckBox();
        private readonly CheckBox useYearBox = new CheckBox();
        private readonly CheckBox useTitleBox = new CheckBox();
        private readonly Button autoTagsButton = new Button();

        public event VoidDelegate AutoTagsClicked;

        public TagsFormAdvanced()
        {
            Text = "Tags";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 300);
            int top = 12;
            foreach (KeyValuePair<string, TextBox> row in new Dictionary<string, TextBox>
                { { "Title", titleBox }, { "Artist", artistBox }, { "Album", albumBox }, { "Genre", genreBox }, { "Year", yearBox }, { "Comment", commentBox } })
            {
                Label label = new Label();
                label.Text = row.Key + ":";
                label.SetBounds(12, top + 3, 80, 20);
                row.Value.SetBounds(95, top, 253, 20);
                Controls.Add(label);
                Controls.Add(row.Value);
                top += 28;
            }
            autoNumberBox.Text = "Number the tracks in list order";
            useYearBox.Text = "Use the current year when none is given";
            useTitleBox.Text = "Keep each file's own title";
            foreach (CheckBox box in new[] { autoNumberBox, useYearBox, useTitleBox })
            {
                box.SetBounds(12, top, 336, 20);
                Controls.Add(box);
                top += 22;
            }
            autoTagsButton.Text = "Auto tags";
            autoTagsButton.SetBounds(12, 265, 85, 23);
            autoTagsButton.Click += delegate
            {
                if (AutoTagsClicked != null)
                    AutoTagsClicked();
            };
            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.SetBounds(186, 265, 75, 23);
            Button cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.SetBounds(273, 265, 75, 23);
            Controls.AddRange(new Control[] { autoTagsButton, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// Shows the tags of infos (the first file's values) and the choices of initial; on OK writes them to every info and
        /// hands back the choices, returning true.
        /// </summary>
        public bool ShowModal(IWin32Window owner, IList<ConversionInfo> infos, out TagsFormStateData state, TagsFormStateData initial, bool allowAutoTags)
        {
            ConversionInfo first = infos.Count > 0 ? infos[0] : null;
            titleBox.Text = first != null && infos.Count == 1 ? first.Title : "";
            artistBox.Text = first != null ? first.Artist : "";
            albumBox.Text = first != null ? first.Album : "";
            genreBox.Text = first != null ? first.Genre : "";
            yearBox.Text = first != null ? first.Year : "";
            commentBox.Text = first != null ? first.Comment : "";
            TagsFormStateData shown = initial ?? new TagsFormStateData();
            autoNumberBox.Checked = shown.AutoNumberTracks;
            useYearBox.Checked = shown.UseYear;
            useTitleBox.Checked = shown.UseTitle;
            autoTagsButton.Visible = allowAutoTags;

            state = null;
            if (ShowDialog(owner) != DialogResult.OK)
                return false;
            state = new TagsFormStateData();
            state.AutoNumberTracks = autoNumberBox.Checked;
            state.UseYear = useYearBox.Checked;
            state.UseTitle = useTitleBox.Checked;
            for (int i = 0; i < infos.Count; i++)
            {
                ConversionInfo info = infos[i];
                if (titleBox.Text.Length > 0 && !state.UseTitle)
                    info.Title = titleBox.Text;
                info.Artist = Typed(artistBox, info.Artist);
                info.Album = Typed(albumBox, info.Album);
                info.Genre = Typed(genreBox, info.Genre);
                info.Comment = Typed(commentBox, info.Comment);
                info.Year = Typed(yearBox, info.Year);
                if (string.IsNullOrEmpty(info.Year) && state.UseYear)
                    info.Year = DateTime.Now.Year.ToString();
                if (state.AutoNumberTracks)
                    info.Track = i + 1;
            }
            return true;
        }

        private static string Typed(TextBox box, string current)
        {
            return box.Text.Length > 0 ? box.Text : current;
        }

        /// <summary>Shows tags found while the form is open (empty values leave the boxes as they are).</summary>
        public void Update(TagsInfo tags)
        {
            titleBox.Text = string.IsNullOrEmpty(tags.Title) ? titleBox.Text : tags.Title;
            artistBox.Text = string.IsNullOrEmpty(tags.Artist) ? artistBox.Text : tags.Artist;
            albumBox.Text = string.IsNullOrEmpty(tags.Album) ? albumBox.Text : tags.Album;
            genreBox.Text = string.IsNullOrEmpty(tags.Genre) ? genreBox.Text : tags.Genre;
            yearBox.Text = string.IsNullOrEmpty(tags.Year) ? yearBox.Text : tags.Year;
        }
    }

    /// <summary>The conversion settings of the other program line: the same tags form.</summary>
    public class ConversionSettingsForm : TagsFormAdvanced
    {
    }
}
