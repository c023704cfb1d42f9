/*
 * Wraps a JobManagement.Job so a VL node can add processes to it by id and dispose it. Create
 * makes a new Job; CreateDefault builds an instance with a null Job, so a Job must be set through
 * __With__ before Update adds anything or Dispose_ is called. Update adds a process only when its
 * flag is true and reports any failure as an error message instead of throwing. Dispose_ and
 * IDisposable.Dispose both dispose the wrapped Job, so the wrapper owns the Job's lifetime.
 */
using VL.Core;
using _CoreLibBasics_;
using JobManagement;
using VL.Lib.Control;
using System;
using System.Runtime.CompilerServices;
namespace _VL_CoreLib_Experimental_.Process.Experimental
{
    [VL.Core.ElementAttribute(TracingId=48208, PersistentId="DSDj774E7dSO2B7eGHJZra"        )]
    [System.SerializableAttribute]
    public class JobObject_DSDj774E7dSO2B7eGHJZra
    : VL.Core.VLObject
    , System.IDisposable
    {
        /// <summary>
        /// Public and mutable; on a mutable context __With__ replaces it in place, which every
        /// holder of this instance sees.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId=48224, PersistentId="SR5NRHJHHxONBiJphGeKkx")]
        public JobManagement.Job Job;
                
        public JobObject_DSDj774E7dSO2B7eGHJZra(VL.Core.NodeContext context, uint identity, JobManagement.Job Job)
        : base(context, identity)
        {
            this.Job = Job;
        }
                
        /// <summary>
        /// On an immutable context, passing the same Job returns this, while a different Job
        /// returns a new instance with the same Context and Identity and leaves this unchanged; on
        /// a mutable context the field is overwritten and this is returned.
        /// </summary>
        public JobObject_DSDj774E7dSO2B7eGHJZra        __With__(JobManagement.Job Job)
        {
            if (Context.IsImmutable)
            {
                return object.ReferenceEquals(Job, this.Job) ? this : new JobObject_DSDj774E7dSO2B7eGHJZra                    (Context, Identity, Job);
            }
            else
            {
                this.Job = Job;
                return this;
            }
        }
                
        [VL.Core.CompilerServices.CreateNewAttribute]
        public static JobObject_DSDj774E7dSO2B7eGHJZra         Create(VL.Core.NodeContext Node_Context)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            // Each Create call makes its own Job, so instances made here never share one.
            var __Job0 = new JobManagement.Job ();
            return new JobObject_DSDj774E7dSO2B7eGHJZra            (Node_Context, VL.Core.VLObject.NewIdentity(), __Job0);
        }
                
        /// <summary>
        /// add other processes IDs to this process, so when it is closed, the others are shutdown as well.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId=48309, PersistentId="VgD2qOoMTpwP01MEGGPxvx")]
        public static string __slot_VgD2qOoMTpwP01MEGGPxvx = @"add other processes IDs to this process, so when it is closed, the others are shutdown as well.";
        
                
                
        [VL.Core.ElementAttribute(TracingId=48299, PersistentId="O7zUixzO0igM0rDdG0v2OQ")]
        public static string __slot_O7zUixzO0igM0rDdG0v2OQ = "https://docs.microsoft.com/en-us/windows/desktop/ProcThread/job-objects\r\n\r\n";
        
                
        /// <summary>
        /// With Add_Process_In true, it tries to add Process_Id_In to the Job and sets
        /// Error_Message_Out from the attempt; with false, no add is tried and the message is set
        /// to an empty string. It returns this in both cases.
        /// </summary>
        public JobObject_DSDj774E7dSO2B7eGHJZra         Update(int Process_Id_In, bool Add_Process_In, out string Error_Message_Out)
        {
            string __Error_Message_Out0;
            // The lambda captures this local, so it uses the Job held when Update began.
            var __Job0 = Job;
            if(Add_Process_In){
                // Wrapping AddProcess in TryCatchUtils.Try with a false fallback turns a failure
                // into the error message output rather than an exception escaping Update.
                VL.Lib.Control.TryCatchUtils.Try<bool>(() =>
                
                {
                    var __returnValue__ = __Job0.AddProcess(Process_Id_In);
                    return __returnValue__;
                }             , false, out var AttemptInternal2_Out, out __Error_Message_Out0);
            }else{
                __Error_Message_Out0 = "";
            }
            Error_Message_Out = __Error_Message_Out0;
            return this;
        }
                
        public JobObject_DSDj774E7dSO2B7eGHJZra         Dispose_()
        {
            var __Job0 = Job;
            // Requires a non-null Job; instances from CreateDefault hold null until __With__ sets
            // one.
            __Job0.Dispose();
            return this;
        }
                
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static JobObject_DSDj774E7dSO2B7eGHJZra         CreateDefault()
        {
            // The null Job marks this as an empty placeholder; Update with Add_Process_In true and
            // Dispose_ both need a real Job.
            return new JobObject_DSDj774E7dSO2B7eGHJZra            (VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), null);
        }
                
        public static JobObject_DSDj774E7dSO2B7eGHJZra        __RunJobObject(_VL_CoreLib_Experimental_.Process.Experimental.JobObject_DSDj774E7dSO2B7eGHJZra Input_In)
        {
            // Passing false for the add flag means this step never touches the Job; the error
            // message output is ignored.
            var __result__ = Input_In.Update(0, false, out var __Error_Message_Out0);
            return __result__;
        }
                
                /// <summary>
                /// Forwards to Dispose_, so disposing the wrapper, for example in a using block,
                /// disposes the wrapped Job.
                /// </summary>
                void System.IDisposable.Dispose()
        {
            var x = Dispose_();
        }
    } // JobObject_DSDj774E7dSO2B7eGHJZra
    
}
