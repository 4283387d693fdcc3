/*
 * Ads adapter subclass that adds nothing to AdsAdapter; its constructor is empty.
 */
using UnityEngine;

public class MuJiADSAdapter:AdsAdapter
{
    public MuJiADSAdapter()
    {
    }
}
