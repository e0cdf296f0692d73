// Stands in for the audio-fingerprint tag lookup (AlnoZa.RockIdHelper over the native RockId library and its web service),
// which names the artist, title, album, genre, year, track and artwork of a song from its sound. That service can't be had
// here: the stand-in reads the tags the file already carries, through TagLibSharp (NuGet), opening it by its content.
using System;
using System.Collections.Generic;
using AlnoZa.RockId_EXTERN;

namespace AlnoZa.RockId_EXTERN
{
    /// <summary>The kinds of entry a lookup gives.</summary>
    public enum RockIdEntryIds
    {
        Artist,
        Track,
        Release,
        ReleaseGenre,
        ReleaseDate,
        TrackNumber,
        ReleaseArtworkUrl,
    }
}

namespace AlnoZa.RockIdHelper
{
    /// <summary>One entry of a lookup: its name and text value.</summary>
    public class DictEntry
    {
        readonly string value;

        public DictEntry(string value)
        {
            this.value = value ?? "";
        }

        public string GetValue()
        {
            return value;
        }
    }

    /// <summary>The entries a lookup found, by name (an RockIdEntryIds name); a missing entry reads as empty.</summary>
    public class DictHelper
    {
        readonly Dictionary<string, string> entries = new Dictionary<string, string>();

        public DictEntry FindEntry(string name)
        {
            string value;
            return new DictEntry(entries.TryGetValue(name, out value) ? value : "");
        }

        public void Set(RockIdEntryIds id, string value)
        {
            if (!string.IsNullOrEmpty(value))
                entries[id.ToString()] = value;
        }

        public void Clear()
        {
            entries.Clear();
        }
    }

    public class RockIdHelper
    {
        /// <summary>Analyze's result when the file carries no tags to give, and when it can't be read.</summary>
        public const int NothingFound = 1, Unreadable = 2;

        /// <summary>Fills the entries from the file's own tags; 0 when at least one was found.</summary>
        public int Analyze(string fileName, DictHelper entries)
        {
            try
            {
                using (TagLib.File file = AlnoZa.TagAdapter.MediaFile.Open(fileName))
                {
                    TagLib.Tag tag = file.Tag;
                    entries.Set(RockIdEntryIds.Artist, tag.FirstPerformer);
                    entries.Set(RockIdEntryIds.Track, tag.Title);
                    entries.Set(RockIdEntryIds.Release, tag.Album);
                    entries.Set(RockIdEntryIds.ReleaseGenre, tag.FirstGenre);
                    entries.Set(RockIdEntryIds.ReleaseDate, tag.Year > 0 ? tag.Year + "-01-01" : null);
                    entries.Set(RockIdEntryIds.TrackNumber, tag.Track > 0 ? tag.Track.ToString() : null);
                    return tag.IsEmpty ? NothingFound : 0;
                }
            }
            catch (Exception)
            {
                return Unreadable;
            }
        }
    }
}

namespace AlnoZa.RockId
{
    // 003 imports this namespace (a using directive) and calls nothing of it; this keeps the namespace in the assembly.
    internal static class NamespaceMarker
    {
    }
}
