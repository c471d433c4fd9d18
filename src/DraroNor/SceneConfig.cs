/*
 * Holds a scene's byte code and resource path; the constructor sets only these two, so both camera
 * bounds keep their default 0.
 */
namespace DraroNor
{
    public class SceneConfig
    {
        public SceneConfig(byte code,string path){
            this.code = code;
            this.path = path;
        }

        public byte code{ get; private set;}
        public int cameraHorizentalMin{ get; private set;}
        public int cameraHorizentalMax{ get; private set;}
        public string path{ get; private set;}
    }
}
