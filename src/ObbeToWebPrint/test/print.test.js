const test = require('node:test');
const assert = require('node:assert');
const fs = require('fs');
const os = require('os');
const path = require('path');
const { promisify } = require('util');
const print = promisify(require('../IxraRen/index.js'));

// The folder where the PDF queue of stubs/printer.sh writes each job.
const OUT = '/var/spool/cups-pdf/out';
const image = path.join(os.tmpdir(), 'alsaro-test.png');
fs.writeFileSync(image, Buffer.from('iVBORw0KGgoAAAANSUhEUgAAAAQAAAACCAIAAADwyuo0AAAAE0lEQVR4nGP4z8AARGDiPwMyBwBnsgf5Q2OaZwAAAABJRU5ErkJggg==', 'base64'));
const input = { filePath: image, printer: 'PDF', width: 80, height: 50, zoom: 1 };

// Prints with the input changed by `change`, waits for the job's PDF and answers its pages' sizes in pt.
async function printedPages(change) {
    const before = new Set(fs.readdirSync(OUT));
    assert.deepStrictEqual(await print({ ...input, ...change }), { code: 1, message: 'success' });
    for (let i = 0; i < 150; i++) {
        const file = fs.readdirSync(OUT).find(name => !before.has(name));
        const pdf = file ? fs.readFileSync(path.join(OUT, file), 'latin1') : '';
        if (pdf.includes('%%EOF')) {
            return [...pdf.matchAll(/\/MediaBox\s*\[\s*0 0 (\d+) (\d+)\s*\]/g)].map(m => [+m[1], +m[2]]);
        }
        await new Promise(resolve => setTimeout(resolve, 200));
    }
    assert.fail('no PDF appeared in ' + OUT);
}

test('prints a page of the paper size for each copy', async () => {
    assert.deepStrictEqual(await printedPages({ copies: 2 }), [[226, 141], [226, 141]]);
});

test('landscape turns the page', async () => {
    assert.deepStrictEqual(await printedPages({ landscape: true }), [[141, 226]]);
});

test('bad input answers code 0 with the reason', async () => {
    const { filePath, ...noFile } = input;
    const { zoom, ...noZoom } = input;
    const cases = [
        [noFile, '打印失败：打印内容为空-1'],
        [{ ...input, printer: '' }, '打印失败：打印机选择错误'],
        [{ ...input, width: 0 }, '打印失败：纸张尺寸错误：width <= 0'],
        [noZoom, '打印失败：纸张尺寸错误：zoom'],
        [{ ...input, filePath: path.join(os.tmpdir(), 'alsaro-missing.png') }, '打印失败：打印内容为空'],
    ];
    for (const [bad, message] of cases) {
        assert.deepStrictEqual(await print(bad), { code: 0, message });
    }
});
