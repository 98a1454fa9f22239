/*
 * Holds one spirit weapon's client state in UniRx reactive properties that observers can watch;
 * the constructor loads its craft essence record and copies its name into Name.
 */
using UniRx;
public class ClientSpiritWeapons
{
    public int SpiritWeaponsID;
    public ReactiveProperty<bool> IsActive { get; private set; }
    public ReactiveProperty<string> Name = new ReactiveProperty<string>();
    public ReactiveProperty<byte> Level = new ReactiveProperty<byte>(1);
    public ReactiveProperty<uint> Exp = new ReactiveProperty<uint>();
    public ReactiveProperty<ushort> StarShard = new ReactiveProperty<ushort>();
    public RefCraftEssence RefCraftEssence;
    public ClientSpiritWeapons(int _id)
    {
        IsActive = new ReactiveProperty<bool>();
        // The record is looked up at _id + 1, not _id; SpiritWeaponsID is not assigned here.
        RefCraftEssence = global::RefCraftEssence.GetCraftEssence(_id+1);
        Name.Value = RefCraftEssence.Name;
    }
}
