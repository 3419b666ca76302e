/*
 * Routes clipboard text through one static board created on first use; the only board shown reads
 * and writes Unity's system copy buffer.
 */
using UnityEngine;

public class UniClipboard
{
   static IBoard _board;
   static IBoard board
   {
       get{
           // Created lazily on first access, then reused by every later call.
           if(_board == null){
               _board = new EditorBoard();
           }
           return _board;
       }
   }
    
   public static void SetText(string str){
       board.SetText(str);
   }
    
    public static string GetText(){
        return board.GetText();
    }
}

class EditorBoard : IBoard {
    public void SetText(string str){
        GUIUtility.systemCopyBuffer = str;
    }
    
    public string GetText(){
        return GUIUtility.systemCopyBuffer;
    }
}

interface IBoard {
    void SetText(string str);
    string GetText();
}
