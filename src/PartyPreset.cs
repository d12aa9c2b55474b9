using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.Core.PartyPreset;

/// <summary>
/// The party presets saved on this device, in the order they were added.
/// </summary>
public class PartyPreset : SavableSingleton<PartyPreset>
{
    public List<PartyData> preset_list = new List<PartyData>();
}
