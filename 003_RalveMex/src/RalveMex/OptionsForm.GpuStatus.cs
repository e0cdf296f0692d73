/*
 * Reads the stored transcoder availability and GPU transcoder type from provider, then shows a
 * matching embedded logo and sets a localized caption on the acceleration checkbox. A second
 * method swaps the attention icon between two embedded images.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using AlnoZa.Utils;
using AlnoZa.VideoFileToIPOD_EXTERN;
using System.Drawing;
using static AlnoZa.AppFxApi.Defs;
using AlnoZa.Resources;
using System.Reflection;
using AlnoZa.SubscriptionMgr;

namespace RalveMex
{
    public partial class OptionsForm : AlnoZa.DialogForms.OptionsFormBase
    {
        private void RefreshGpuStatus()
        {
            // A missing availability value falls back to -1 and a missing type to 0; only the CUDA
            // and ATI types get a logo or a specific caption.
            SystemHelper.ETranscoderAvailability eAvailability = (SystemHelper.ETranscoderAvailability)provider.Get<int>(PN.TranscoderAvailability.ToString(), -1);
            EGpuTranscoder eAvailableTranscoders = (EGpuTranscoder)provider.Get<int>(PN.TranscoderAvailableType.ToString(), 0);

            string logoResource = "AlnoZa.Resources.Logos.Transcoders.";
            if (eAvailableTranscoders == EGpuTranscoder.kGpu_CUDA)
            {
                logoResource += "NVidia-CUDA_with_title{0}{1}";
            }
            else if (eAvailableTranscoders == EGpuTranscoder.kGpu_ATI)
            {
                logoResource += "ATI_with_title{0}{1}";
            }
            else
            {
                logoResource = null;
            }

            gpuLogoBox.SizeMode = PictureBoxSizeMode.AutoSize;
            // For any other transcoder type the existing image is left as it was, not cleared.
            if (!string.IsNullOrEmpty(logoResource))
            {
                // {0} takes a suffix and {1} the extension, so for CUDA an availability equal to
                // the enum default gives ...NVidia-CUDA_with_title.png, while any other value,
                // including the -1 fallback, gives ...NVidia-CUDA_with_title.gray.png.
                gpuLogoBox.Image = new Bitmap(typeof(AlnoZa.Resources.CommonData).Assembly.GetManifestResourceStream(string.Format(logoResource, eAvailability == default(SystemHelper.ETranscoderAvailability) ? "" : ".gray", ".png")));
            }

            LanguageHelper helper = new LanguageHelper(this.GetType().Name);
            if (eAvailableTranscoders == EGpuTranscoder.kGpu_ATI)
            {
                accelerateEncodingCheckBox.Text = helper.GetCaption("AccelerateEncoding_ATI", accelerateEncodingCheckBox.Text);
            }
            else if (eAvailableTranscoders == EGpuTranscoder.kGpu_CUDA)
            {
                accelerateEncodingCheckBox.Text = helper.GetCaption("AccelerateEncoding_CUDA", accelerateEncodingCheckBox.Text);
            }
            else
            {
                // Each GetCaption call passes the current text as the fallback; this branch also
                // rewrites [1] to [2] in the result.
                accelerateEncodingCheckBox.Text = helper.GetCaption("AccelerateTranscoding", accelerateEncodingCheckBox.Text).Replace("[1]", "[2]");
            }
        }

        private void UpdateGpuIcon(bool bNoAT)
        {
            gpuIconBox.SizeMode = PictureBoxSizeMode.AutoSize;
            // True loads AlnoZa.Resources.Ico.Attention.png; false loads
            // AlnoZa.Resources.Ico.Attention.64x64.Accel.png.
            gpuIconBox.Image = new Bitmap(typeof(AlnoZa.Resources.CommonData).Assembly.GetManifestResourceStream(string.Format("AlnoZa.Resources.Ico.Attention.{0}{1}", bNoAT ? "" : "64x64.Accel.", "png")));
        }
    }
}
