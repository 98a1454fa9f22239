/*
 * Checks whether energy or vigor can rise by a count, optionally as natural recovery, and stores
 * the next recovery times for a countdown coroutine.
 */
using System;
using System.Collections;

public interface ICurrencyEditor
{
    bool VigorCanAdd(int count, bool _isNatural = false);
    bool EnergyCanAdd(int count, bool _isNatural = false);
    void SetEnergyNextRecoverTime(DateTime lastRecoverDateTime);
    DateTime GetEnergyNextRecoverTime();
    void SetVigorNextRecoverTime(DateTime lastRecoverDateTime);
    DateTime GetVigorNextRecoverTime();
    IEnumerator StartRecoverCountDown();
}
