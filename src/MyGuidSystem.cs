/*
 * Builds id strings by appending a per-call static counter to the current UTC time in binary form,
 * so calls made within the same clock tick still get distinct suffixes.
 */
using System;

public class MyGuidSystem {

    public static readonly MyGuidSystem Instance = new MyGuidSystem();
    static uint currentCount = 0;

    public string NewGuid() {
        return DateTime.UtcNow.ToBinary().ToString() + currentCount++;
    }
}
