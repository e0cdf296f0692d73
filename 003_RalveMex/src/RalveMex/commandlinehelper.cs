using System;
using System.Collections.Generic;
using App.Native;

namespace RalveMex
{
    /// <summary>
    /// Базовый класс для кодов ошибок компонента.
    /// </summary>
    public abstract class VssErrCodes
    {
        #region Error codes

        /// <summary>
        /// Ошибок нет.
        /// </summary>
        public const uint Success = 0;

        /// <summary>
        /// Неизвестная ошибка.
        /// Все ошибки, коды которых не преобразуются в <see cref="VssErrCodes"/>,
        /// автоматически преобразуются в эту ошибку.
        /// </summary>
        public const uint UnknownError = 1;

        #region Низкоуровневые ошибки, используемые внутри компонента

        public const uint ERROR_HTTP_BAD_REQUEST = 400;

        public const uint ERROR_HTTP_NOT_FOUND = 404;
     
        #endregion

        /// <summary>
        /// Не удалось получить информацию о ролике.
        /// </summary>
        public const uint GetVideoInfoFailed = 1000;

        /// <summary>
        /// Для просмотра видео необходимо выполнить вход в аккаунт YouTube.
        /// </summary>
        public const uint MustBeLoggedInToGetVideo = 1001;

        /// <summary>
        /// Видео недоступно (возможно, что оно не существует,
        /// к нему введены ограничения или для его просмотра нужна подписка).
        /// </summary>
        public const uint VideoIsUnavailable = 1002;

        /// <summary>
        /// Видео недоступно для загрузки, так как оно является
        /// платным (оплаченным видео или видео, просмотр которого
        /// возможен только по подписке).
        /// </summary>
        public const uint VideoIsPaid = 1003;

        /// <summary>
        /// Не найден подходящий для загрузки формат видео.
        /// </summary>
        public const uint UnsupportedUrl = 1005;

        /// <summary>
        /// Доступ к видео ограничен в вашей стране.
        /// </summary>
        public const uint NotAvailableInYourCountry = 1006;

        /// <summary>
        /// Видео было удалено владельцем аккаунта YouTube.
        /// </summary>
        public const uint VideoRemovedByUser = 1007;

        /// <summary>
        /// Видео является личным для пользователя YouTube
        /// и не может быть загружено.
        /// </summary>
        public const uint VideoIsPrivate = 1008;

        /// <summary>
        /// Видео было удалено YouTube по причине отсутствия прав на это видео.
        /// </summary>
        public const uint VideoNoLongerAvailable = 1009;

        /// <summary>
        /// Доступ к видео запрещен из-за ограничения по возрасту.
        /// </summary>
        public const uint AgeRestrictedContent = 3000;

        /// <summary>
        /// Необходимо подтвердить, что пользователь является
        /// человеком, а не программой.
        /// </summary>
        public const uint EnterVerificationCode = 3001;

        /// <summary>
        /// Потоковая передача данных не поддерживается.
        /// </summary>
        public const uint ProtocolNotSupported = 4000;

        /// <summary>
        /// Потоковая передача данных через RTMP не поддерживается.
        /// </summary>
        public const uint RtmpNotSupported = 4001;

        /// <summary>
        /// Не установлен плагин Adobe для поддержки RTMPE.
        /// </summary>
        public const uint AdobePluginMissed = 4002;

        /// <summary>
        /// Не удалось вычислить необходимую для RTMPE аутентификации сигнатуру.
        /// </summary>
        public const uint SignatureNotFound = 4003;

        /// <summary>
        /// код 825 иногда возвращается если видео нельзя скачать без входа
        /// в аккаунт. Провоцирует отображение диалога входа в аккаунт
        /// </summary>
        public const int ProbablyMustBeLoggedInToGetRtmpVideo = 825;

        /// <summary>
        /// Сервер не отвечает.
        /// </summary>
        public const uint ERROR_INTERNET_TIMEOUT = 12002;

        /// <summary>
        /// Ошибка аутентификации пользователя.
        /// </summary>
        public const uint ERROR_INTERNET_LOGIN_FAILURE = 12015;

        /// <summary>
        /// Соединение прервано.
        /// </summary>
        public const uint ERROR_INTERNET_CONNECTION_ABORTED = 12030;

        #endregion

        #region Static Members

        public static uint HttpErrorCodeBase;
        public static uint DvsErrorCodeBase;
        public static uint WinInetErrorCodeBase;

        #endregion

        #region Constructors

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static VssErrCodes()
        {
            // DvsErrorCodeBase is also the exclusive upper limit of the HTTP range in
            // ComponentErrorToInternalError. Raising or lowering it changes which codes pass
            // through unchanged.
            HttpErrorCodeBase = 100;
            DvsErrorCodeBase = GetVideoInfoFailed;
            WinInetErrorCodeBase = 12000;
        }

        #endregion

        #region Static Methods

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static uint ComponentErrorToInternalError(uint errorCode)
        {
            // Every code of 12000 or more, including 103000–105000, is returned unchanged here, so
            // none of them reaches the switch.
            if (errorCode >= 103000 && errorCode <= 105000)
                return errorCode;

            // HTTP status codes pass through unchanged. With the bases set in the static
            // constructor this range is 100–999, so 404 comes back as 404.
            if (errorCode >= HttpErrorCodeBase && errorCode < DvsErrorCodeBase)
                return errorCode;

            if (errorCode >= WinInetErrorCodeBase)
                return errorCode;

            // Codes below 12000 that are not HTTP codes keep their value only when they have a
            // case below. Others, such as 1005 or 4002, fall through to UnknownError.
            switch (errorCode)
            {
                case Success:
                case UnknownError:
                case GetVideoInfoFailed:
                case NotAvailableInYourCountry:
                case MustBeLoggedInToGetVideo:
                case VideoIsUnavailable:
                case VideoIsPaid:
                case VideoRemovedByUser:
                case VideoIsPrivate:
                case VideoNoLongerAvailable:
                    return errorCode;
                case AgeRestrictedContent:
                    return EnterVerificationCode;
                case EnterVerificationCode:
                    return AgeRestrictedContent;
                case ProtocolNotSupported:
                    return ProtocolNotSupported;
                case RtmpNotSupported:
                    return RtmpNotSupported;
                case 100025:
                    return SignatureNotFound;
            }

            return UnknownError;
        }

        #endregion
    }

    /// <summary>
    /// Contains data important when download progress has occurred.
    /// </summary>
    public class DownloadProgressData
    {
        #region Public Members

        /// <summary>
        /// Percent of file downloaded.
        /// </summary>
        public double dProgress;

        public double dElapsedTime;

        public double dSpeed;

        #endregion

        #region Constructors
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DownloadProgressData(double progress, double elapsedTime, double speed)
        {
            dElapsedTime = elapsedTime;
            dProgress = progress;
            dSpeed = speed;
        }

        #endregion
    }

    public class CommandLineHelper
    {
        /// <summary>
        /// Filled only by ReadCmdArgs. Before that call every switch reads as absent, so
        /// AutoDownload is true and the preset indexes are 0.
        /// </summary>
        private static IDictionary<string, string> CmdMap;

        public static bool Exit
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return CmdMap.ContainsKey(NativeInterop.GetResourceString(62610));
            }
        }

        public static bool RemoveUrlAfterProcessing
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Either of the two switch spellings enables the option.
                return CmdMap.ContainsKey(NativeInterop.GetResourceString(62618)) ||
                       CmdMap.ContainsKey(NativeInterop.GetResourceString(62626));
            }
        }

        public static string OutputDir
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                string outputDir;

                // An absent switch gives "", never null. Only a non-empty value gets the resource
                // text replacement.
                if (!CmdMap.TryGetValue(NativeInterop.GetResourceString(62646), out outputDir))
                    outputDir = "";

                if (false == string.IsNullOrEmpty(outputDir))
                    outputDir = outputDir.Replace(NativeInterop.GetResourceString(62666), NativeInterop.GetResourceString(62672));

                return outputDir;
            }
        }

        public static int PresetDIndex
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                string outputDir;
                int index;

                if (!CmdMap.TryGetValue(NativeInterop.GetResourceString(62678), out outputDir))
                    outputDir = "";

                // The return value is ignored. TryParse leaves index at 0 when the switch is
                // absent, empty or not a number, so 0 is also the default preset.
                int.TryParse(outputDir, out index);
                return index;
            }
        }

        public static int PresetCIndex
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                string outputDir;
                int index;

                if (!CmdMap.TryGetValue(NativeInterop.GetResourceString(62702), out outputDir))
                    outputDir = "";

                int.TryParse(outputDir, out index);
                return index;
            }
        }

        public static string Urls
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                string outputDir = "";

                // TryGetValue overwrites the "" initializer with null when the switch is absent,
                // so callers get null here rather than "".
                CmdMap.TryGetValue(NativeInterop.GetResourceString(62726), out outputDir);

                return outputDir;
            }
        }

        public static string UrlsFilePath
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                string outputDir = "";

                // As with Urls, this returns null when the switch is absent and "" when it is
                // given without a value.
                CmdMap.TryGetValue(NativeInterop.GetResourceString(62742), out outputDir);

                return outputDir;
            }
        }

        public static bool AutoDownload
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // The switch disables the option, so automatic download is on by default.
                return !CmdMap.ContainsKey(NativeInterop.GetResourceString(62766));
            }
        }

        public static bool Fast
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return CmdMap.ContainsKey(NativeInterop.GetResourceString(62796));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool ReadCmdArgs()
        {
            string[] cmdArgs = Environment.GetCommandLineArgs();

            string cmd, val;

            // Element 0 is the program path, so a run with no switches returns false and leaves
            // the map empty.
            if (cmdArgs.Length <= 1)
                return false;

            int i = 1;
            while (i < cmdArgs.Length)
            {
                cmd = cmdArgs[i];

                // Words that are not switches are skipped, and so is a switch already in the map.
                // The first occurrence wins, and Add never meets a duplicate key even if this
                // method runs twice. A switch is kept under its name without the prefix, the name
                // the properties look up. Keys compare case-sensitively.
                if (false == cmd.StartsWith(NativeInterop.GetResourceString(62592)) || CmdMap.ContainsKey(cmd = cmd.Substring(NativeInterop.GetResourceString(62592).Length)))
                {
                    ++i;
                    continue;
                }

                val = "";

                // The pre-increment moves past the switch. The loop then gathers every following
                // word up to the next word with the other prefix, so i ends on that word for the
                // next pass.
                while (++i < cmdArgs.Length && false == cmdArgs[i].StartsWith(NativeInterop.GetResourceString(62604)))
                    val = string.Concat(val, cmdArgs[i], NativeInterop.GetResourceString(62598));

                // Removes the separator left after the last word. A switch followed by nothing is
                // stored as "", so ContainsKey still sees it.
                val = val.TrimEnd(new char[] { ' ' });

                CmdMap.Add(cmd, val);
            }

            return true;
        }

        #region Constructors

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static CommandLineHelper()
        {
            CmdMap = new Dictionary<string, string>();
        }

        #endregion
    }
}
