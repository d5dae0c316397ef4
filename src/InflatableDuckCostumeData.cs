/*
 * Costume data whose slot depends on the wearer: SCOOBY_NAME gets Accessory, every other character
 * the configured m_Type.
 */
using System;
using CostumeSystem;

public class InflatableDuckCostumeData : CostumeData
{
    private const string SCOOBY_NAME = "ScoobyDoo";

    public override CostumeType GetType(string i_CharacterName)
    {
        if (i_CharacterName == SCOOBY_NAME)
        {
            return CostumeType.Accessory;
        }

        return (CostumeType)Enum.Parse(typeof(CostumeType), m_Type);
    }

}
