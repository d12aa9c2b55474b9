/*
 * Intro image entry with a numeric type, a path and a site URL.
 */
namespace Jalriren.VO
{
    public class IntroduceImageVO
    {
        public int type;

        public string path;

        public string site_url;
    }
}
