using System.Globalization;
using UnityEngine;

/// <summary>
/// Balances of the virtual currencies ("Money", "Premium"), kept in PlayerPrefs under their ids so they stay across starts.
/// </summary>
public static class VirtualCurrencyManager
{
    public static decimal GetCurrencyBalance(string currency)
    {
        return decimal.Parse(PlayerPrefs.GetString(currency, "0"), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Refuses, and changes nothing, when the balance can't cover the amount.
    /// </summary>
    public static bool DebitBalance(string currency, decimal amount)
    {
        decimal balance = GetCurrencyBalance(currency);
        if (amount > balance)
            return false;

        SetBalance(currency, balance - amount);
        return true;
    }

    public static void CreditBalance(string currency, decimal amount)
    {
        SetBalance(currency, GetCurrencyBalance(currency) + amount);
    }

    private static void SetBalance(string currency, decimal balance)
    {
        PlayerPrefs.SetString(currency, balance.ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
    }
}
