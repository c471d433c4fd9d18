/*
 * Declares the DraroNor Transferer class, which has no members.
 */
namespace DraroNor {

    public class Transferer{



    }
    
}
