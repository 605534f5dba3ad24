/*
 * Data row pairing an id with a resource path to preload.
 */
using DBC;


public class DBC_PRELOAD 
{

    public int    id;              //ID
    public string loadPath;              //加载路径
}
