/*
 * A symbol joining a source hub to a sink hub, with both ends fixed once it is frozen. OtherEnd
 * returns the sink when given the source, and returns the source for any other hub, including one
 * that is not on this link.
 */
using QuickGraph;

namespace VL.Lang.Symbols
{
    public class Link : Symbol
    {
        private DataHub FDataSource;
        private DataHub FDataSink;

        public DataHub DataSource
        {
            get { return FDataSource; }
            set { ThrowIfFrozen(); FDataSource = value; }
        }

        public DataHub DataSink
        {
            get { return FDataSink; }
            set { ThrowIfFrozen(); FDataSink = value; }
        }

        /// <summary>
        /// The ends go through the checked setters, so a link can't be built while Symbol reports
        /// it as frozen.
        /// </summary>
        public Link(DataHub source, DataHub sink)
        {
            DataSource = source;
            DataSink = sink;
        }

        public void Copy(Link link)
        {
            base.Copy(link);

            DataSource = link.DataSource;
            DataSink = link.DataSink;
        }

        internal DataHub OtherEnd(DataHub datahub) => datahub == DataSource ? DataSink : DataSource;

        public override void Dispatch(ISymbolVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override T Dispatch<T>(IPatchVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override string ToString()
        {
            return DataSource.ToString() + "--link-->>" + DataSink.ToString();
        }
    }
}
