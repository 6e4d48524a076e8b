/*
 * Encodes coin amounts by multiplying by 10000 and adding 4245, and decodes them by integer
 * division by 10000. It also formats a decoded amount as space-separated digits. All of this runs
 * through shared static fields: translate and AddToLocked set x, then fix uses analysis to split x
 * into number, joins the digits into totalCoins and resets i.
 */
using UnityEngine;

public class coinpl: MonoBehaviour
{

    public static int money;
    public static int[] number = new int[9];
    public static int x = 0;
    public static int i = 0;
    public static string totalCoins = "0";

    public static void analysis()
    {

        // Stores the last digit of x in number[i] and drops that digit from x. For 345 this leaves
        // number[0] = 5 and x = 34; the recursion then stores 4, and finally 3 in number[2].
        number[i] = x - x / 10 * 10;
        x = (x - number[i]) / 10;

        if (x >= 10)
        {
            i++;
            analysis();
        }
        else if (x <= 10 && x > 0)
        {
            if (i == 0 && number[i] == 0 && x == 0) 
            {
                number[i] = x;
            }
            else
            {
                i++;
                number[i] = x;
            }
        }


    }
    public static void totalCoinscom()
    {
        totalCoins = string.Empty;
        for (int a = i; a >=0; a--)
        {
            // Walks from the highest digit down, so 345 becomes " 3 4 5" with a leading space.
            totalCoins = totalCoins + " " + number[a].ToString();
        }
        i = 0;
    }
    public static string translate(int coin)
    {
        x = Unlock(coin);
        fix();
        return totalCoins;
    }
    public static int Lock(int number_mon)
    {
        // Lock(3) gives 34245, and Unlock or SwitchToReallyNumber turns that back into 3.
        money = number_mon * 10000 + 4245;
        return money;
    }
    public static int AddToTotal(int number_mon)
    {
        money = number_mon * 10000;
        return money;
    }
    public static int LockToCompare(int number_mon)
    {
        return number_mon * 10000 + 4245;
    }
    public static int UnlockToCompare(int number_mon)
    {
        return number_mon / 10000;
    }
    public static int SwitchToReallyNumber(int number_mon)
    {
        return number_mon / 10000;
    }
    public static int SwitchToLockNumber(int number_mon)
    {
        return (number_mon) * 10000 + 4245;
    }
    public static int Unlock(int number_monu)
    {
        
            number_monu /= 10000;
        return number_monu;
    }
    
    public static void fix()
    {
        analysis();
        totalCoinscom();
    }


    public static int AddToLocked(int ad)
    {
        money = money / 10000;

        // Decodes money, adds ad and encodes the sum again. For example, 34245 with ad 2 becomes
        // 54245.
        money = ((money) + ad) * 10000 + 4245;
        x = money / 10000;
        fix();
        return money;
    }





}
