namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>The part a fraction collector plays in a cluster of fraction collectors.</summary>
    public enum AfracoClusterState
    {
        Undefined,
        NotClustered,
        ClusterMaster,
        ClusterSlave
    }

    /// <summary>The state of the method a gripper alignment step runs on the sampler.</summary>
    public enum MethodStatus
    {
        Ready,
        Processing,
        Error,
        Timeout
    }
}
