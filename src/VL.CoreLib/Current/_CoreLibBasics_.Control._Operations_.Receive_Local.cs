using VL.Core;

namespace _CoreLibBasics_.Control
{
    // Current-generation Receive (Local) that VL.Audio.UI (009) calls.
    public static partial class _Operations_
    {
        /// <summary>
        /// The value a surrounding Send (Local) sends under the name with this type; else (Use Default) the type's
        /// default value from the app host, or default.
        /// </summary>
        public static void Receive_Local<T>(NodeContext Node_Context, string Name, bool Use_Default, out T Value)
        {
            if (!Send_Local_P.TryReceive(Name, out Value) && Use_Default)
                Value = Node_Context.AppHost.GetDefaultValue<T>();
        }
    }
}
