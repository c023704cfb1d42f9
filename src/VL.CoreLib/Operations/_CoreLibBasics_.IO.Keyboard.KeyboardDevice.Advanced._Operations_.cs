namespace _CoreLibBasics_.IO.Keyboard.KeyboardDevice.Advanced
{
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 23860u)]
    public static partial class _Operations_
    {
        /// <summary>
        /// The empty keyboard stands in as a device that sends no notifications.
        /// </summary>
        [VL.Core.CompilerServices.CreateDefault]
        public static VL.Lib.IO.Keyboard CreateDefault() => VL.Lib.IO.Keyboard.Empty;
    }
}
