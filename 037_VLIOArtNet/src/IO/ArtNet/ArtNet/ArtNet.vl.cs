/*
 * Chooses the address and port to send to, using the per-target IP and port when the IP has text
 * and the global pair otherwise. SelectTarget tests the IP once, turns the result into an index,
 * and applies that same index to a two-item string spread and a two-item int spread.
 */
namespace _VL_IO_ArtNet_.IO.ArtNet.ArtNet
{
    using System;

    using VL.Core.CompilerServices;


    using System.Net.Sockets;

    using VL.Lib.Basics.Resources;

    using VL.Lib.Collections;

    using VL.Core;

    #pragma warning disable 162, 219, 1591
    
    
    public static class @_Operations_
    {
        
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId="SfFuTIrHNxBQddPFnkruPS", PersistentId="Jjg6XmDFq4LQVn2d1oDRJd", Name="SelectTarget")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
        [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Element)]
        public static void SelectTarget([VL.Core.Import.PinAttribute(Name="Global IP")] string Global_IP_In, [VL.Core.Import.PinAttribute(Name="Global Port")] int Global_Port_In, [VL.Core.Import.PinAttribute(Name="IP")] string IP_In, [VL.Core.Import.PinAttribute(Name="Port")] int Port_In, [VL.Core.Import.PinAttribute(Name="IP")] out string IP_Out, [VL.Core.Import.PinAttribute(Name="Port")] out int Port_Out)
        {
            var spreadBuilder = default(VL.Lib.Collections.Spread<int>);
            bool OKGOKOIX_;
            // The blank test on IP_In alone drives both the IP choice and the port choice.
            global::_CoreLibBasics_.Primitive.String._Operations_.IsNullOrWhiteSpace(IP_In, out OKGOKOIX_);
            // Convert.ToInt32 maps true to 1 and false to 0, so a blank IP gives index 1, the
            // position where the global value is added below.
            int index_ = System.Convert.ToInt32(OKGOKOIX_);
            
            var spreadBuilder_2 = default(VL.Lib.Collections.Spread<string>);
            string case_0 = IP_In;
            string case_1 = Global_IP_In;
            // Items are added specific first and global second, so the spread positions match the
            // 0/1 index.
            var spreadBuilder_1 = VL.Core.Utils.CollectionBuilders.GetBuilder<string>(spreadBuilder_2, 2);
            spreadBuilder_1.Add(case_0);
            spreadBuilder_1.Add(case_1);
            var objectOut_1 = spreadBuilder_1.Commit();
            string scatteredResult_0;
            global::_CoreLibBasics_.Control._Operations_.Switch<string, __AdaptiveImplementations__SfFuTIrHNxBQddPFnkruPS>(index_, objectOut_1, out scatteredResult_0);
            // This index comes from the IP test, not the port: with IP "", Port 6454 and Global
            // Port 6455, the index is 1, which points at 6455.
            int index_1 = System.Convert.ToInt32(OKGOKOIX_);
            
            int case_2 = Port_In;
            int case_3 = Global_Port_In;
            var spreadBuilder_0 = VL.Core.Utils.CollectionBuilders.GetBuilder<int>(spreadBuilder, 2);
            spreadBuilder_0.Add(case_2);
            spreadBuilder_0.Add(case_3);
            var objectOut_2 = spreadBuilder_0.Commit();
            int scatteredResult_1;
            global::_CoreLibBasics_.Control._Operations_.Switch<int, __AdaptiveImplementations__SfFuTIrHNxBQddPFnkruPS>(index_1, objectOut_2, out scatteredResult_1);
            int result_0 = scatteredResult_1;
            
            string result_1 = scatteredResult_0;
            IP_Out = result_1;
            Port_Out = result_0;
        }
    }
}
