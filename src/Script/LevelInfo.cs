// A level being played
public interface LevelInfo
{
}
