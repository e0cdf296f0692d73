/*
 * Shows localized service-info dialogs, writes artwork and tags onto converted files, logs
 * transfer details at debug level, and picks a connection count from the proxy and activation
 * settings. ApplyConversionArtwork prepares an item's conversion, chooses its artwork source, and
 * then hands the item to SaveConversionResult, which writes tags to the output file.
 * PromptAndOpenBrowser builds its two dialog texts with the culture switch helpers.
 * GetConnectionCount uses UsesCustomProxy to decide which preference applies.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml.XPath;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using AlnoZa.Presets;
using AlnoZa.ProductResources;
using AlnoZa.RockIdHelper;
using AlnoZa.SlibPinv;
using AlnoZa.TroubleShooter;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;
using Defs = AlnoZa.AppFxApi.Defs;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        /// <summary>
        /// Picks the service-number message for the current UI culture: "ru" and "fr" get their own
        /// resource strings, and any other culture gets the default one.
        /// </summary>
        private string ResolveCultureName()
        {
            string message;

            switch( locMgr.CurrentCulture )
            {
                case "ru":
                    message = Strings.GetString( StringResources.ServiceNumberRu );

                    break;
                case "fr":
                    message = Strings.GetString( StringResources.ServiceNumberFr );

                    break;
                default:
                    message = Strings.GetString( StringResources.ServiceNumber );

                    break;
            }

            return message;
        }

        /// <summary>
        /// Uses the same culture switch as ResolveCultureName, but for the info message shown after
        /// the browser is opened.
        /// </summary>
        private string ResolveFallbackCultureName()
        {
            string message;

            switch( locMgr.CurrentCulture )
            {
                case "ru":
                    message = Strings.GetString( StringResources.ServiceNumberInfoRu );

                    break;
                case "fr":
                    message = Strings.GetString( StringResources.ServiceNumberInfoFr );

                    break;
                default:
                    message = Strings.GetString( StringResources.ServiceNumberInfo );

                    break;
            }

            return message;
        }

        /// <summary>
        /// Returns true only when the user answers Yes to the first dialog and OK to the second.
        /// Any other answer at either dialog returns false.
        /// </summary>
        private bool PromptAndOpenBrowser()
        {
            string message = ResolveCultureName();
            string infomessage = ResolveFallbackCultureName();

            if( MessageBoxEx.Show( this,
                                    message,
                                    GetProductNameWithEdition(),
                                    MessageBoxButtons.YesNoCancel,
                                    MessageBoxIcon.Asterisk )
                != DialogResult.Yes )
            {
                return false;
            }

            // A non-zero result counts as a failed launch. It is only logged, so the second dialog
            // is still shown.
            if( NetUtils.OpenUrlInBrowser( "http://www.service-info.example/release-notes.html" ) != 0 )
            {
                Log.Error( "Can't open info link" );
            }

            if( MessageBoxEx.Show( this,
                                    infomessage,
                                    GetProductNameWithEdition(),
                                    MessageBoxButtons.OKCancel,
                                    MessageBoxIcon.Asterisk )
                != DialogResult.OK )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares whole seconds with the value stored under key k and logs a transfer line when
        /// the gap exceeds ten. Since t and s are both 0, k is 0 here. Trace: stored 0 and seconds
        /// 12.7 give secondsNumber 12, and 12 - 0 &gt; 10, so a line is logged. The last line then
        /// stores 0 again, whatever the branches did.
        /// </summary>
        private void RecordSpeedSample( double seconds )
        {
            ulong t = 0;
            ulong s = 0;
            ulong k = t + s;
            int secondsNumber = (int)seconds;

            if( !speedSamples.ContainsKey( k ) )
            {
                speedSamples.Add( k, 0 );
            }

            // A stored value above the current count is reset to 0, so the difference below is
            // never negative.
            if( speedSamples[k] > secondsNumber )
            {
                speedSamples[k] = 0;
            }

            if( secondsNumber - speedSamples[k] > 10 )
            {
                LogTransferDetails( "Uri Update Call : " + s + " time: " + t + " sec: ", "Update", "", (float)seconds );
                speedSamples[k] = secondsNumber;
            }

            speedSamples[k] = 0;
        }

        /// <summary>
        /// UserData must be a DliItemInfo. The thumbnail is saved as a .jpg in the item's output
        /// folder, or in the system temp folder when none is set. Returns the path, or null if
        /// saving throws.
        /// </summary>
        private string SaveImageInTmp( DliItem item )
        {
            string tmp;

            Log.Debug( "SaveImageInTmp: start" );

            string thumb = ( item.UserData as DliItemInfo ).OutputFolder;

            if( String.IsNullOrEmpty( thumb ) )
            {
                thumb = Path.GetTempPath();
            }

            // ChangeExtension replaces whatever extension GetTempFileName produced with jpg.
            tmp = Path.ChangeExtension( FileUtils.GetTempFileName( item.Title, thumb, "thumbnail" ), "jpg" );

            try
            {
                item.Thumbnail.Save( tmp );
            }
            catch
            {
                Log.Debug( "Error on saving thumbnail failed" );
                return null;
            }

            return tmp;
        }

        /// <summary>
        /// Any exception thrown while preparing or choosing artwork is swallowed.
        /// SaveConversionResult still runs with whatever state was set by then.
        /// </summary>
        private void ApplyConversionArtwork( DliItem item )
        {
            ConversionInfo con;
            string tn;

            try
            {
                PrepareConversion( item );

                con = ( ( (DliItemInfo)item.UserData ).ConvItem.Info as ConversionInfo );

                // When no output name is set, the post-conversion name is used, or the
                // post-download name if that one is empty.
                if( String.IsNullOrEmpty( ( (DliItemInfo)item.UserData ).ConvItem.OutFileName ) )
                {
                    ( (DliItemInfo)item.UserData ).ConvItem.OutFileName = String.IsNullOrEmpty( ( (DliItemInfo)item.UserData ).OutputFileNameAfterConversion )
                                                                              ? ( (DliItemInfo)item.UserData ).OutputFileNameAfterDownloading
                                                                              : ( (DliItemInfo)item.UserData ).OutputFileNameAfterConversion;
                }

                // An existing file at YTArtworkPath is used directly. Otherwise the thumbnail is
                // saved, which may return null. File.Exists(null) is false, so that case falls
                // back to FrameAsArtwork.
                tn = File.Exists( item.YTArtworkPath ) ? item.YTArtworkPath : SaveImageInTmp( item );

                if( !File.Exists( tn ) )
                {
                    con.Artworks.UsableArtwork = ArtworkType.FrameAsArtwork;
                }
                else
                {
                    ( ( (DliItemInfo)item.UserData ).ConvItem.Info as ConversionInfo ).Artworks.Add( ArtworkType.FromYoutube, tn );
                    con.Artworks.UsableArtwork = ArtworkType.FromYoutube;
                }
            }
            catch
            {
            }

            SaveConversionResult( ( (DliItemInfo)item.UserData ).ConvItem );
        }

        /// <summary>
        /// With tag auto-completion off, the usable artwork file becomes ArtworkFileName. With it
        /// on, LookupTagsForItem runs while holding the lock on artworkSource. Tags are written
        /// only when OutFileName is set, and write errors are logged rather than rethrown.
        /// </summary>
        private void SaveConversionResult( ConversionItem item )
        {
            Log.Debug( "SaveConversionResult: start" );

            ConversionInfo info = item.Info as ConversionInfo;

            if( !GetProvider().GetBool( Defs.PN.AutoCompleteTags.ToString() ) )
            {
                info.ArtworkFileName = info.Artworks.GetUsableArtworkFile();
            }
            else
            {
                lock( artworkSource )
                {
                    LookupTagsForItem( item );
                }
            }

            try
            {
                if( !String.IsNullOrEmpty( item.OutFileName ) )
                {
                    CreateMediaTagsWriter().Write( item.OutFileName, info );
                }
            }
            catch( Exception e )
            {
                Log.Debug( "SaveConversionResult: error = " + e );
            }
        }

        /// <summary>
        /// Does nothing unless debug logging is on. Builds "message [label] details", with "-" for
        /// empty details, and adds the bit rate only when it is positive. Example: ("Uri",
        /// "Update", "", 3.5f) gives "Uri [Update] - Estimated bit rate 3.5".
        /// </summary>
        private void LogTransferDetails( string message, string label, string details, float bitRate )
        {
            if( !Log.IsDebugEnabled )
            {
                return;
            }

            StringBuilder bd = new StringBuilder( message );

            bd.AppendFormat( " [{0}] ", label );

            if( !String.IsNullOrEmpty( details ) )
            {
                bd.AppendFormat( "{0}", details );
            }
            else
            {
                bd.Append( "-" );
            }

            if( bitRate > 0 )
            {
                bd.AppendFormat( " Estimated bit rate {0}", bitRate );
            }

            Log.Debug( bd.ToString() );

            // Clears the builder's contents and capacity before dropping the reference.
            bd.Length = 0;
            bd.Capacity = 0;
            bd = null;
        }

        /// <summary>
        /// Returns true when the proxy mode is anything but NoProxy and a proxy address is stored.
        /// </summary>
        private bool UsesCustomProxy()
        {
            NetUtils.ProxyConfiguration pc =
                (NetUtils.ProxyConfiguration)GetProvider().GetInt( Defs.CommonPN.UseProxy.ToString() );

            return pc != NetUtils.ProxyConfiguration.NoProxy &&
                   !String.IsNullOrEmpty( GetProvider().GetString( Defs.PN.ProxyAddress.ToString() ) );
        }

        /// <summary>
        /// With a custom proxy, the proxy connection preference applies, defaulting to
        /// DEFAULT_NR_OF_CONNECTIONS_THROUGH_PROXY. Otherwise, a stored count strictly between 0
        /// and DEFAULT_NR_OF_CONNECTIONS is returned as it is.
        /// </summary>
        private int GetConnectionCount()
        {
            if( UsesCustomProxy() )
            {
                return GetProvider().Get<int>( PrefNames.NumberOfConnectionsThroughProxy.ToString(),
                                               DEFAULT_NR_OF_CONNECTIONS_THROUGH_PROXY );
            }

            int count = GetProvider().Get<int>( PrefNames.NumberOfConnections.ToString(), 0 );

            if( count < DEFAULT_NR_OF_CONNECTIONS && count > 0 )
            {
                return count;
            }

            // Past this point the stored count is 0 or less, or at least
            // DEFAULT_NR_OF_CONNECTIONS. A copy that is not activated is capped at the default.
            if( !m_bIsActivated )
            {
                return DEFAULT_NR_OF_CONNECTIONS;
            }

            // Activated copies reread the preference and fall back to connectionCount when it is
            // absent. A stored value at or above DEFAULT_NR_OF_CONNECTIONS is returned only on
            // this path.
            return GetProvider().Get<int>( PrefNames.NumberOfConnections.ToString(), connectionCount );
        }

    }
}
