// A config row whose id can carry a stage variant ("1001#2"); ChangeId moves the row to its collapsed id.
public interface IVariableCfg
{
	void ChangeId(string id);
}
