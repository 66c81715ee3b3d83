// Prints an image with the AlsaRo component; the input is given as JSON:
//   npm start -- '{"filePath":"/tmp/label.png","printer":"PDF","width":80,"height":50,"zoom":1,"copies":2}'
const print = require('./IxraRen/index.js');

print(JSON.parse(process.argv[2]), (error, result) => {
    if (error) {
        console.error(error);
        process.exit(1);
    }
    console.log(result);
});
