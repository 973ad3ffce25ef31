namespace DorreVik.Common
{
    internal class WorkerName
    {
        //DLL Constant for the WorkerDLL
        public const string workerDLL = "DorreVik.Common.SSXBC4.4.0.38.0.ssm";
        public WorkerName()
        {
        }

    }
}
