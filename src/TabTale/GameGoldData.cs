/*
 * State record behind GameGoldModel: a gold count that starts at 1000 and a JSON string of bought
 * item keys, reported under the state name data_gold.
 */
using LitJson;

namespace TabTale 
{
    /// <summary>
    /// Game gold data.
    /// </summary>
    public class GameGoldData :  IStateData
    {
        public int m_gold = 1000;
        public string m_DataStr =string.Empty;
      
        
        public GameGoldData()
        {
          
        }

        #region IStateData implementation

        public string GetStateName ()
        {
            return "data_gold";
        }

        public string ToLogString ()
        {
			return "data_gold: "+ JsonMapper.ToJson(this); 
        }

        public IStateData Clone ()
        {          
           
            // An int and an immutable string are the only fields, so the copy shares nothing
            // mutable with the original.
            return new GameGoldData {m_gold = this.m_gold,m_DataStr = m_DataStr};
        }
        #endregion
        
    }
}
