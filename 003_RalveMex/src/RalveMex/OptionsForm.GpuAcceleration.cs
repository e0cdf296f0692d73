/*
 * Sets up the GPU-accelerated encoding controls of the options dialog from values read through
 * provider. LoadAccelerationOptions caps both connection-count spinners, decides from three stored
 * settings whether acceleration can be offered, then calls UpdateGpuInfo for the status icon and
 * checkbox caption and LoadGpuLogo for the logo. Image names are built by joining resource strings
 * and loaded from manifest resources of the assembly containing CommonData.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using App.Native;
using AlnoZa.Controls;
using AlnoZa.DialogForms;
using AlnoZa.Presets;
using AlnoZa.Resources;
using AlnoZa.VideoFileToIPOD_EXTERN;
using AlnoZa.Utils;
using AlnoZa.AppFxApi;

namespace RalveMex
{    
    #region Dialog class definition

    public partial class OptionsForm : AlnoZa.DialogForms.OptionsFormBase
    {
        private void LoadAccelerationOptions()
        {
            ConnectionCountUpDown.Maximum = Main.MAX_NR_OF_CONNECTIONS_WITH_ACCELERATION;
            AcceleratedConnectionCountUpDown.Maximum = Main.MAX_NR_OF_CONNECTIONS_WITH_ACCELERATION;

            EGpuTranscoder transcoder = (EGpuTranscoder)provider.get<int>(Defs.PN.TranscoderAvailableType.ToString(), 0);
            // The fallback of -1 never equals the enum's zero value, so a missing availability
            // setting blocks acceleration.
            SystemHelper.ETranscoderAvailability availability = (SystemHelper.ETranscoderAvailability)provider.get<int>(Defs.PN.TranscoderAvailability.ToString(), -1);
            bool forbidAcceleration = provider.get<bool>(Defs.PN.ForbidAccelerateEncodingOption.ToString(), false);

            // Acceleration is offered only when it isn't forbidden, availability holds the enum's
            // zero value and a transcoder exists; for example, a stored availability of 2 disables
            // it.
            bool canAccelerate = !forbidAcceleration
                && availability == default(SystemHelper.ETranscoderAvailability)
                && transcoder != EGpuTranscoder.kGpu_None;

            // The saved preference applies only when acceleration is possible, so the box is
            // cleared otherwise.
            AccelerateEncodingCheckBox.Checked = canAccelerate && provider.get<bool>(Defs.PN.AccelerateEncoding.ToString());
            AccelerateEncodingCheckBox.Enabled = canAccelerate;
            // The notice link shows exactly when the checkbox is disabled.
            AccelerationNoticeLink.Visible = !canAccelerate;

            UpdateGpuInfo();
            LoadGpuLogo(true);
        }

        private void UpdateGpuInfo()
        {
            SystemHelper.ETranscoderAvailability availability = (SystemHelper.ETranscoderAvailability)provider.get<int>(Defs.PN.TranscoderAvailability.ToString(), -1);
            EGpuTranscoder transcoder = (EGpuTranscoder)provider.get<int>(Defs.PN.TranscoderAvailableType.ToString(), 0);

            string iconName = NativeInterop.GetResourceString(49758);
            // Only the CUDA and ATI transcoders get a vendor suffix; any other leaves the name
            // null, which hides the icon.
            if (transcoder == EGpuTranscoder.kGpu_CUDA)
                iconName += NativeInterop.GetResourceString(49828);
            else if (transcoder == EGpuTranscoder.kGpu_ATI)
                iconName += NativeInterop.GetResourceString(49852);
            else
                iconName = null;

            StatusIconPictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            if (string.IsNullOrEmpty(iconName))
            {
                StatusIconPictureBox.Visible = false;
            }
            else
            {
                // A nonzero availability adds an extra segment, selecting a different image of the
                // same icon.
                string resourceName = iconName
                    + (availability == default(SystemHelper.ETranscoderAvailability) ? "" : NativeInterop.GetResourceString(49870))
                    + NativeInterop.GetResourceString(49884);
                // The name must match an embedded resource exactly, or the stream is null and the
                // Bitmap constructor throws.
                StatusIconPictureBox.Image = new Bitmap(typeof(CommonData).Assembly.GetManifestResourceStream(resourceName));
            }

            string format = GetAccelerateEncodingFormat();
            if (transcoder == EGpuTranscoder.kGpu_ATI)
            {
                AccelerateEncodingCheckBox.Text = string.Format(format, NativeInterop.GetResourceString(49896));
            }
            else if (transcoder == EGpuTranscoder.kGpu_CUDA)
            {
                AccelerateEncodingCheckBox.Text = string.Format(format, NativeInterop.GetResourceString(49906));
            }
            else
            {
                // Without a known vendor, the formatted caption also has one substring replaced.
                AccelerateEncodingCheckBox.Text = string.Format(format, NativeInterop.GetResourceString(49922))
                    .Replace(NativeInterop.GetResourceString(49932), NativeInterop.GetResourceString(49940));
            }
        }

        private void LoadGpuLogo(bool active)
        {
            GpuLogoPictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            // Passing false adds an extra name segment for the inactive logo.
            string resourceName = NativeInterop.GetResourceString(49946)
                + (active ? "" : NativeInterop.GetResourceString(50058))
                + NativeInterop.GetResourceString(50072);
            GpuLogoPictureBox.Image = new Bitmap(typeof(CommonData).Assembly.GetManifestResourceStream(resourceName));
        }
    }

    #endregion
}
