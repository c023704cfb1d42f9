namespace _VL_Reactive_.Reactive.Observable.Advanced
{
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 23860u)]
    public static partial class _Operations_
    {
        /// <summary>
        /// The default observable (older generation's name of Reactive.Observable.CreateDefault).
        /// </summary>
        [VL.Core.CompilerServices.CreateDefault]
        public static global::System.IObservable<T> CreateDefault<T>() => global::_VL_Reactive_.Reactive.Observable._Operations_.CreateDefault<T>();
    }
}
