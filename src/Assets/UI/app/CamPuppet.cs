using System;

// Puppet of a camera: signals "pause" and "resume" on its caller when its state stops or starts running.
public class CamPuppet : Puppet
{
    [NonSerialized]
    public Caller caller = new Caller();

    protected override void onRunChange(bool running)
    {
        caller.Call(running ? "resume" : "pause");
    }
}
