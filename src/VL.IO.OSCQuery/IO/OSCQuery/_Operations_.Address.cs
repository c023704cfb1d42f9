namespace _VL_IO_OSCQuery_.IO.OSCQuery
{
    public static partial class _Operations_
    {
        /// <summary>
        /// The address as given; where it is empty, the OSC address of the channel's path (its
        /// dots become slashes: "Scene.Speed" gives "/Scene/Speed"); with neither it stays empty.
        /// </summary>
        public static void DeriveAddressFromChannelNameIfEmpty(string Address, string Channel_Path, out string Result)
        {
            if (!string.IsNullOrWhiteSpace(Address) || string.IsNullOrWhiteSpace(Channel_Path))
                Result = Address;
            else
                Result = "/" + Channel_Path.Trim('/', '.').Replace('.', '/');
        }
    }
}
