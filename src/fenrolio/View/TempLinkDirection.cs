namespace VL.Lang.View
{
    /// <summary>
    /// Which way a link being drawn goes: Up starts at a sink (an input) and looks for a source above,
    /// Down starts at a source (an output); Both while undecided. The callers name the same directions also
    /// Input/SinkToSource and Output/SourceToSink.
    /// </summary>
    public enum TempLinkDirection
    {
        Both,
        Up,
        Down,
        Input = Up,
        SinkToSource = Up,
        Output = Down,
        SourceToSink = Down,
    }
}
