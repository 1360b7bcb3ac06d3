// Which store this copy of the game was bought from
public static class pelsara_Storefront
{
    public enum storeType { None, OculusStore }

    public static storeType currentStore = storeType.None;
}
